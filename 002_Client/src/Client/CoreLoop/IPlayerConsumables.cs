/*
 * Consumable effects for planetons, energons and account experience, lookup of an item by
 * replacement group, and setup of effects from items and descriptions.
 */
using System.Collections.Generic;
using Shared.CommonData;

namespace Client.CoreLoop
{
    public interface IPlayerConsumables
    {
        ConsumableEffect GetPlanetonsBuff();
        ConsumableEffect GetEnergonsBuff();
        ConsumableEffect GetAccountExpBuff();
        IConsumableItem GetEffectReplacableBy(string group);
        void InitEffects(IEnumerable<IConsumableItem> items, IInventoryDescriptions iDesc);
    }
}
