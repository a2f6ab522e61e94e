/*
 * The answer of the input handler to an ability or attack button: whether the action can be done
 * now, whether it would attack, the target selector it aims with, and the unit it targets. None:
 * nothing to do.
 */
using Shared.Battle;

namespace Client.Battle
{
    public struct AbilityActionResult
    {
        public static readonly AbilityActionResult None = new AbilityActionResult(false, false, null, null);

        public AbilityActionResult(bool isActionAvailable, bool wouldAttack, ITargetSelector targetSelector, IUnit target)
        {
            IsActionAvailable = isActionAvailable;
            WouldAttack = wouldAttack;
            TargetSelector = targetSelector;
            Target = target;
        }

        public bool IsActionAvailable { get; private set; }

        public bool WouldAttack { get; private set; }

        public ITargetSelector TargetSelector { get; private set; }

        public IUnit Target { get; private set; }
    }
}
