/*
 * Exposes the rewards queue descriptions as one property.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface IRewardsQueueDescriptionsProvider
    {
        IRewardQueueDescriptions RewardsQueueDescriptions { get; }
    }
}
