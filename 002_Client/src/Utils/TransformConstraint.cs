/*
 * Makes this object follow a target's world position and Euler rotation on chosen axes every
 * frame, in play mode and, through ExecuteInEditMode, in the editor too. Axes whose flag is off
 * keep this object's own value, and a null target leaves the object untouched.
 */
using UnityEngine;

namespace Utils
{
	[ExecuteInEditMode]
	public class TransformConstraint : MonoBehaviour
	{
		[SerializeField]
		public GameObject Target;

		[SerializeField]
		public bool PosX = true;
		[SerializeField]
		public bool PosY = true;
		[SerializeField]
		public bool PosZ = true;

		[SerializeField]
		public bool RotX = true;
		[SerializeField]
		public bool RotY = true;
		[SerializeField]
		public bool RotZ = true;

		private void Update()
		{
			if (this.Target == null)
			{
				return;
			}

			if (PosX || PosY || PosZ)
			{			
				transform.position = new Vector3(PosX ? Target.transform.position.x : transform.position.x,
				                                 PosY ? Target.transform.position.y : transform.position.y,
					PosZ ? Target.transform.position.z : transform.position.z);
			}

			if (RotX || RotY || RotZ)
			{			
				// Angles are copied per axis as Euler values, so mixed flags combine the two
				// objects' Euler components.
				transform.eulerAngles = new Vector3(RotX ? Target.transform.eulerAngles.x : transform.eulerAngles.x,
				                                    RotY ? Target.transform.eulerAngles.y : transform.eulerAngles.y,
				                                    RotZ ? Target.transform.eulerAngles.z : transform.eulerAngles.z);
			}
		}
	}
}
