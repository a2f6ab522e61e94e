/*
 * Lists the screens that the control frame and the screen holder switch between. None is zero, so
 * it is the default.
 */
namespace Client.UI
{
    public enum ScreenType
    {
        /// <summary>
        /// Values are implicit and sequential, so inserting a member renumbers every member that
        /// follows it.
        /// </summary>
        None,

        Home,

        // GameSearch
        GameSearch,

        // PSSettings
        HeroRoster,
        HeroInfo,

        // Quests
        Quests,

        // Chat
        Chat,

        // Inventory
        Inventory,

        // Profile
        PlayerProfile,

        // Battle result
        BattleResult,

        //Items
        Missions,
        MissionInfo,

        BattleModeSelect,

        Party,

        Friends,
        FindFriend,

        Settings,

        InviteFBFriends,

        Store,
        CrystalStore,
        CoinsStore,

        RewardsQueue,

        News,

        Achievements,

        Artefacts,

        SparksCollection,

        Translocator,

        Ranked,
        RankedRewards,
        Post,

        ArtefactsCollection,
        ArtefactsBlackMarket,
        ItemMall,

        SummonerPowers
    }
}
