/*
 * On play, starts Clip by name on this object's legacy Animation; on reset, plays the clip that
 * was the component's default in Awake.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;

	[RequireComponent(typeof(Animation))]
	[AddComponentMenu("FXTween/Set Animation")]
	public class SetAnimationTween : FXUITween
	{
		public AnimationClip Clip;

		private Animation cachedAnimation;
		private AnimationClip initialClip;

		private void Awake()
		{
			this.cachedAnimation = this.GetComponent<Animation>();
			this.initialClip = this.cachedAnimation.clip;
		}

		protected override void startTween()
		{
			this.cachedAnimation.Play(this.Clip.name);
		}

		protected override void resetTween()
		{
			this.cachedAnimation.Play(this.initialClip.name);
		}
	}
}
