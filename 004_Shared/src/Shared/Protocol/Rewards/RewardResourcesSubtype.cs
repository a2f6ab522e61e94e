/*
 * Resource reward subtypes stored in one byte, numbered zero to three in order.
 */
namespace Shared.Protocol.Rewards
{
    public enum RewardResourcesSubtype : byte
    {
        Uncom,
        Rare,
        Hard,
        Soft
    }
}
