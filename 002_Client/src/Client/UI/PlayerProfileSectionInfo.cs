/*
 * A profile section's data as ProfileInfoProvider hands it to the profile screen (one kind per
 * PlayerProfileSectionType), and the rates (Stats) section's: the player's battle counts and the five
 * values of the rates diagram (siege, KDA, boss, defense, jungle).
 */
namespace Client.UI
{
    public class PlayerProfileSectionInfo
    {
    }

    public class PlayerProfileRatesSectionInfo : PlayerProfileSectionInfo
    {
        public int totalKillsCount;
        public int totalDeathCount;
        public int totalAssistsCount;
        public int archonsKillsCount;
        public int queenKillsCount;
        public int winMVPCount;
        public int loseMVPCount;
        public int doubleKillsCount;
        public int tripleKillsCount;
        public int maxKillsCount;
        public int maxKillingSpree;
        public int winStreak;
        public int towersCount;
        public float[] diagrammaValues;
    }
}
