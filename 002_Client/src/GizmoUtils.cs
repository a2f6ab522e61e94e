/*
 * Draws a Gizmos arrow: a shaft to the target, plus two barbs there.
 */
using UnityEngine;

public static class GizmoUtils  {

	public static void DrawGizmoArrow(Vector3 startPoint, Vector3 targetPoint, Color color,
		float arrowAngle, float arrowSize) {

		Gizmos.color = color;
		Gizmos.DrawLine(startPoint, targetPoint);

		// Barbs rotate the shaft direction about world Y by plus and minus arrowAngle.
		Gizmos.DrawLine(targetPoint, targetPoint - Quaternion.Euler(0, arrowAngle, 0) *
			(targetPoint - startPoint).normalized * arrowSize);

		Gizmos.DrawLine(targetPoint, targetPoint - Quaternion.Euler(0, -arrowAngle, 0) *
			(targetPoint - startPoint).normalized * arrowSize);
	}
}
