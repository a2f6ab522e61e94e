/*
 * Holds achievement descriptions and per-player achievements. Descriptions are set separately,
 * Update takes an array of protocol achievements and returns a bool, and achievements can be
 * listed, counted or looked up by a short description id.
 */
using System.Collections.Generic;
using Shared.CommonData;

namespace Client.CoreLoop
{
    public interface IAchievementsData
    {
        IAchievementsDescriptions Descriptions { get; }
        void SetDescriptionsData(IAchievementsDescriptions descriptions);
        bool Update(Shared.Protocol.PlayerContext.Achievement[] achievementsData);

        int AchievementCount { get; }
        IEnumerable<IAchievement> Achievements { get; }
        IAchievement GetAchievement(short descId);
    }
}
