/*
 * The window system's names: the windows (WindowType: a controller's type, also its default
 * prefab name, see BaseWindowController.GetPathToView), the layers windows are shown on, from the
 * lowest to the highest (WindowsLayer), and what happened to a window (WindowState, as
 * WindowsPool.OnWindowInteraction reports it). A class, as most callers name the enums through it
 * (Constants.WindowType with "using UISystem;"); files import the enums with
 * "using static UISystem.Constants;".
 */
namespace UISystem
{
    public static class Constants
    {
        public enum WindowType
        {
            GUI_2_0_mainmenu_screen,
            GUI_2_20_summonerspower_screen,
            GUI_2_30_artefacts_screen,
            GUI_2_31_artefacts_collection_screen,
            GUI_2_33_black_market_screen,
            GUI_2_34_artefact_shard_buy_window,
            GUI_4_2_ingamesettings_screen,
            GUI_4_7_scoreboardafterbattle,
            GUI_IngameAbiltiyInfo_screen,
            GUI_accept_battle_screen,
            GUI_special_offer_window,
            GUI_offer_widget,
            Artefacts,
            ChooseArtefactWidget,
            Joystick,
            PVEMenu,
            LanguageRoomsPopup,
            HeroInfoPanel,
            ResourcesSection,
            Spinner,
            ChoosePlayerAccountAlert,
            CameraPresetWidget,
            // The battle HUD's windows.
            AnnounceWidget,
            IngameScoreboard,
            SettingsButton,
            ScoreboardButton,
            SummonerPowerPopup,
            AfterBattlePVE,
            WidgetAlertPopup,
            // The main menu's dialogs.
            MessageAlertPopup,
            HelpInfoPopup,
            ItemMallSubscription,
            GUI_news_screen,
            GUI_missions_screen,
            GUI_mission_info_screen,
            GUI_item_mall_screen,
            Tooltip,
            DailyEvent,
            ChatScreen,
            // The main menu's screens.
            FriendsScreen,
            PartyInvitation,
            HeroRosterScreen,
            PlayerProfileScreen,
            // The before-battle hero pick (SyncLobby's WaitAcceptHeroes).
            GUI_3_4_beforebattle_screen,
        }

        /// <summary>
        /// A window on a higher layer is drawn over every window of the lower ones.
        /// </summary>
        public enum WindowsLayer
        {
            Normal,
            High,
            Blocker,
            System,
        }

        public enum WindowState
        {
            Open,
            Close,
        }
    }
}
