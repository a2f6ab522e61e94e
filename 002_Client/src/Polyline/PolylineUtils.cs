using UnityEngine;

namespace Polyline
{
    public static class PolylineUtils
    {
        /// <summary>
        /// Drops y and maps the ground plane x and z to 2D x and y.
        /// </summary>
        public static Vector2 To2D(Vector3 p)
        {
            return new Vector2(p.x, p.z);
        }

        public static Vector3 To3D(Vector2 p)
        {
            return new Vector3(p.x, 0, p.y);
        }

        /// <summary>
        /// Applies only the yaw of transform, so pitch and roll are ignored. A null transform maps
        /// straight to the plane at y 0.
        /// </summary>
        public static Vector3 TransformPoint(Vector2 point, Transform transform)
        {
            return (transform != null) ? (transform.position + Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0) * To3D(point)) : To3D(point);
        }

        /// <summary>
        /// The inverse of TransformPoint: subtract the position, then undo the yaw. Any height of
        /// point is discarded.
        /// </summary>
        public static Vector2 InverseTransformPoint(Vector3 point, Transform transform)
        {
            if (transform != null)
            {
                Vector3 localPoint = point - transform.position;
                localPoint = Quaternion.Euler(0, -transform.rotation.eulerAngles.y, 0) * localPoint;
                return To2D(localPoint);

            }
            else
            {
                return To2D(point);
            }
        }
    }
}
