/*
 * Shrinks this object to zero scale over the FXUITween run, starting from its scale when played.
 * Reset restores the scale captured in Awake.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;

	[AddComponentMenu("FXTween/Scale To Zero")]
	public class ScaleToZeroTween : FXUITween
	{
		private Transform cachedTransform;

		private Vector3 initialLocalScale;
		private Vector3 startLocalScale;

		private void Awake()
		{
			this.cachedTransform = transform;
			this.initialLocalScale = transform.localScale;
		}

		protected override void lateUpdateTween()
		{
			// A start scale of (2, 2, 2) at NormalizedTime 0.25 gives (1.5, 1.5, 1.5).
			this.cachedTransform.localScale = (1 - this.NormalizedTime) * this.startLocalScale;
		}

		protected override void startTween()
		{
			this.startLocalScale = transform.localScale;
		}

		protected override void resetTween()
		{
			this.cachedTransform.localScale = this.initialLocalScale;
		}
	}
}
