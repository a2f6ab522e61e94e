/*
 * Hears of the targets of the player's unit: the one the player picked (strong) and the one the
 * unit is about to attack; null when there is none.
 */
using Shared.Battle;

namespace Client.Battle
{
    public interface ITargetListener
    {
        void StrongTargetChanged(IUnit target);
        void TargetToAttackChanged(IUnit target);
    }
}
