/*
 * Each frame, moves this object to where the target appears on the given camera's screen, with x
 * and y in pixels.
 */
using UnityEngine;

namespace Utils
{
	public class UiConstraint : MonoBehaviour
	{
        [SerializeField]
        public Transform Target;

        [SerializeField]
        public Camera Camera;

		private void Update()
		{
			if (Target == null || Camera == null)
			{
				return;
			}

			var cameraPos = Camera.WorldToScreenPoint(Target.position);
			transform.position = cameraPos;
		}
	}
}
