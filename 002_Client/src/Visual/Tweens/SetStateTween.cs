/*
 * On play, jumps the Animator to the named state. On reset, restarts from its beginning the state
 * that was current on layer 0 in Awake, found by its full path hash.
 */
using UnityEngine;

namespace Visual.Tweens
{
	using UnityEngine;
	
	[RequireComponent(typeof(Animator))]
	[AddComponentMenu("FXTween/Set State")]
	public class SetStateTween : FXUITween
	{
		public string State = "Hide";
		
		private Animator cachedAnimator;
		private AnimatorStateInfo initAnimatorStateInfo;

		private void Awake()
		{
			this.cachedAnimator = GetComponent<Animator>();
			this.initAnimatorStateInfo = this.cachedAnimator.GetCurrentAnimatorStateInfo(0);
		}
		
		protected override void startTween()
		{
			this.cachedAnimator.Play(this.State);
		}
		
		protected override void resetTween()
		{
			this.cachedAnimator.Play(this.initAnimatorStateInfo.fullPathHash, 0, 0);
		}
	}
}
