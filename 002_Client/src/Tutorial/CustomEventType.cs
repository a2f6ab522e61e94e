/*
 * Tutorial trigger events with explicit integer values, None being 0. Values don't follow listing
 * order: MainMenuAnimationStarted is 12 though listed after the chest events, and the highest is
 * 13, so a new entry needs an unused number such as 14.
 */
namespace Tutorial
{
    public enum CustomEventType
    {
        None                    = 0,
        GameLaunch              = 1,
        MainMenuAnimationCompleted    = 2,
        StateAcceptFailed       = 3,
        LobbyReadyButtonEnabled = 4,
        StateJoinBattleFailed   = 5,
        DailyPVPChestTapped     = 6,
        UpgradeArtefactError    = 7,
        ChestAvailable          = 8,
        ChestTranslocating      = 9,
        ChestTranslocationComplete = 10,
        ChestTranslocatorError  = 11,
        MainMenuAnimationStarted      = 12,
        DailyChestHasReward     = 13,
    }
}
