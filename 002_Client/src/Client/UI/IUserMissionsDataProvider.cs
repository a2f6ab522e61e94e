/*
 * Answers the mission screens' questions about difficulties, chapters and missions, keyed by
 * DifficultyLevel or by uid string. It tells whether each is enabled, gives its locked message,
 * and reports a chapter's stars, mastery and reward claim.
 */
using Client.CoreLoop;
using Shared.Meta;

namespace Client.UI
{
    public interface IUserMissionsDataProvider
    {
        bool IsDifficultyEnabled(DifficultyLevel difficulty);
        /// <summary>
        /// Difficulties, chapters and missions each pair an enabled check with a locked message.
        /// </summary>
        string GetLockedMessageForDifficulty(DifficultyLevel difficulty);

        bool IsChapterEnabled(string chapterUid);
        bool IsChapterMastered(string chapterUid);
        bool IsChapterRewardClaimed(string chapterUid);
        int GetChapterStars(string chapterUid);
        string GetLockedMessageForChapter(string chapterUid);

        bool IsMissionEnabled(string missionUid);
        /// <summary>
        /// The player's record of the mission (PveMissions.cs); null when never played.
        /// </summary>
        MissionData GetMissionData(string missionUid);
        string GetLockedMessageForMission(string missionUid);
    }
}
