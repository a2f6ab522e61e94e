using Shared.Battle;
using Shared.CommonData;

namespace Shared.Battle.Components {
	public interface IUnitAnimationStateComponent {
		//0) Idle
		//1) Running
		//2) Dead
		//3) AnimationDescription.
		//4) StrongAnimation

		//1) When State == AnimationDescription, AnimationName is valid

		byte Animation { get; }
		string AnimationName { get; }

		// Speed of animation (determines by actor, not me)
		float Speed { get; }

		// Start time of strong animation
		Time StrongAnimationStartTime { get; }
	}
}
