/*
 * Marks the battle map in the scene: its centre on the ground plane (x, z as MapCenter's x, y)
 * and its size, which bound where the camera may look.
 */
using UnityEngine;

namespace Client
{
    public class ReferencePoint : MonoBehaviour
    {
        public Vector2 MapCenter;
        public float MapWidth;
        public float MapHeight;
    }
}
