/*
 * Subscription effects plus a flag for whether any subscription is active.
 */
using Shared.CommonData;

namespace Client.CoreLoop
{
    public interface IPlayerSubscriptions : ISubscriptionEffects
    {
        bool HasActive { get; }
    }
}
