/*
 * Reward kinds stored in one byte; Resource and AccountExperience are aliases that share the
 * values of Resources and PlayerExperience.
 */
namespace Shared.Protocol.Rewards {
    public enum RewardType : byte {
        Resources,
        Hero,
        HeroExperience,
        PlayerExperience,
        PurchaseItem,
        InventoryItem,
        Resource = Resources,
        AccountExperience = PlayerExperience,
    }
}
