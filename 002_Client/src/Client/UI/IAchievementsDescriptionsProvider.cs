/*
 * Exposes achievement descriptions.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface IAchievementsDescriptionsProvider
    {
        IAchievementsDescriptions AchievementsDescriptions { get; }
    }
}
