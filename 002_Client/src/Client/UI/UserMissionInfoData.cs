/*
 * What the mission info screen (GUIMissoinInfoScreenController) shows of one mission: its design
 * data (title, name, description, objectives, loot, the heroes' power and the tokens an automatic
 * completion costs, its difficulty and background) as MainMenuMissionInfoScreen fills it, whether
 * the missions beside it in its chapter can be stepped to, and the player's part (UpdateByUserData):
 * completed or not, its stars and attempts, the mission tokens held.
 */
using Shared.CommonData;
using Shared.Meta;

namespace Client.UI
{
    public class UserMissionInfoData
    {
        public string title;
        public string name;
        public string description;
        public int requiredHeroesPower;
        public string missionBackgroundPath;
        public string[] titlesObjectives;
        public int autocompletePrice;
        public DifficultyLevel difficultyLevel;
        public MissionLootData lootData;

        public bool isNextMissionEnabled;
        public bool isPrevMissionEnabled;

        public bool isCompleted;
        public int stars;
        public int attempts;
        public int userTokens;

        /// <summary>
        /// The player's record of the mission (null: never played) and the mission tokens held.
        /// </summary>
        public void UpdateByUserData(MissionData missionData, int tokens)
        {
            isCompleted = missionData != null && missionData.IsCompleted;
            stars = missionData != null ? missionData.Stars : 0;
            attempts = missionData != null ? missionData.Attempts : 0;
            userTokens = tokens;
        }
    }
}
