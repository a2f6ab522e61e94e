/*
 * Names four spark upgrade effects as strings and keeps EffectView instances registered until they
 * are unregistered.
 */
using UISystem;

namespace Client.UI
{
    public interface ISparkEffectsController
    {
        string UpgradeShardsEffectName { get; }
        string UpgradePowderEffectName { get; }
        string OnShardsUpgradedEffectName { get; }
        string OnPowderUpgradedEffectName { get; }

        void RegisterEffect(EffectView effect);
        void UnregisterEffect(EffectView effect);
    }
}
