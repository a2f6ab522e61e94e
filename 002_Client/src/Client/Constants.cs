/*
 * Collects the client's fixed settings in one static class: key names, asset paths built by
 * prefixing SharedConstants.DataPath or SharedConstants.AssetsPath, timings and sizes for
 * joysticks, minimap and UI, colors, Wwise sound event IDs, localization keys and text length
 * limits. Many members are const and are folded into callers at compile time. The rest are static
 * fields whose initializers run once, when the class is first initialized: color conversions,
 * dictionary tables and sound ID hashing. Four helper methods at the end read the artefact tables
 * and keys defined here, fetch localized templates through I2 Localization and format them.
 */
using System.Collections.Generic;
using Shared.CommonData;
using UnityEngine;
using Shared.Battle;

namespace Client
{
	/// <summary>
	/// Application constants.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// {0} is filled by a format call, so a role value "support" gives "[hero_role_support]";
		/// the square brackets are part of the literal.
		/// </summary>
		public const string HeroLocalisationRolePattern = "[hero_role_{0}]";

		#region PlayerPrefs Keywords

		/// <summary>
		/// Keys in this region use mixed casing styles, for example "PlayerToken", "playerId" and
		/// fully upper-case names. String keys compare exactly, so a renamed or recased key no
		/// longer finds a value saved under the old spelling.
		/// </summary>
		public const string PLAYER_TOKEN_KEY = "PlayerToken";
		public const string PLAYER_ID_KEY = "playerId";
		public const string PUSH_NOTIFICATION_REQUEST_WAS_SHOWN = "PushNotificationRequestWasShown";
		public const string RANKED_TOP_TAB_INDEX = "RankedTopTabIndex";
		public const string IS_FIRST_LAUNCH = "isFirstLaunch";
		public const string IS_FIRST_FB_REQUEST_DID_SHOW = "IS_FIRST_FB_REQUEST_DID_SHOW";
		public const string IS_FB_LOGIN_COMPLETED = "IS_FB_LOGIN_COMPLETED";

		#endregion

		#region Prefabs names

		//Actors
		public const string DispatchesRootName = "Dispatches";

		/// <summary>
		/// Because these are const, SharedConstants.DataPath must itself be a compile-time
		/// constant. The concatenation is folded at compile time and copied into every assembly
		/// that reads it, so another assembly sees a change only after it is recompiled.
		/// </summary>
		public const string PathToFlyOffPrefab = SharedConstants.DataPath + @"GUI/ingame/hero_indicators/FlyOffText.prefab";
		public const string PathToCreepSpawnPrefab = SharedConstants.DataPath + "FX/Creep/Creep_Spawn.prefab";
		public const string PathToUnitUIPrefab = SharedConstants.DataPath + @"GUI/ingame/hero_indicators/UnitUI.prefab";

		//Pop-Ups
		public const string PathToAlert = SharedConstants.DataPath + @"GUI/windows/Popup/Popup.prefab";

		public const string PathToExpReceivedPrefab = SharedConstants.DataPath + @"FX/Common/Exp_Received.prefab";
		public const string PathToGoldDroppedPrefab = SharedConstants.DataPath + @"FX/Common/Gold_Dropped.prefab";

		/// <summary>
		/// Unlike the prefab paths around it, this path is rooted at SharedConstants.AssetsPath and
		/// names a .asset file, so moving the file means changing the root as well as the relative
		/// part.
		/// </summary>
		public const string PathUndegraundTweenDefault = SharedConstants.AssetsPath + @"Prefabs/DefaultTweenUndegroundData.asset";

		public const string PathProjectileMover = SharedConstants.DataPath + @"FX/Common/ProjectileMover.prefab";

		#endregion

		#region LogicResources

		public const string BOTS_FILE_NAME = "bots.xml";
		/// <summary>
		/// The folder path has no trailing slash and the file name is kept separate, so joining
		/// them needs a separator. Path.Combine(RUNTIME_BOTS_DATA_PATH, BOTS_FILE_NAME) ends in
		/// ".../Data/Bots/bots.xml", while plain + would give "...Botsbots.xml".
		/// </summary>
		public const string RUNTIME_BOTS_DATA_PATH = SharedConstants.AssetsPath + "LogicResources/Runtime/Data/Bots";

		#endregion

		#region Sizes, times and scales

		public const float SELECT_HERO_TIME = 30;
		public const float GUI_TARGET_SELECTOR_FADEOUT_TIME= 0.2f;
		public const int MAX_STARS_PER_MISSION = 3;
		public const int MAX_PLAYERS_IN_TEAM = 3;
		/// <summary>
		/// Six equals twice MAX_PLAYERS_IN_TEAM (2 × 3), but the two are independent literals, so
		/// changing the team size does not update this total.
		/// </summary>
		public const int TOTAL_PVP_PLAYERS_COUNT = 6;
		public const int BATTLE_PING_DECREASE = 90;
		public const int SERVER_RECONNECT_TIMEOUT = 10;
		/// <summary>
		/// The literal has no suffix but is too large for int, so it is typed long. It still fits,
		/// because long.MinValue is -9,223,372,036,854,775,808.
		/// </summary>
		public const long META_BOT_START_ID = -9000000000000000000;

		#region Indicators sizes

		public const float MINIJOYSTICK_DEATH_ZONE_PERCENT = 0.8f;
		public const float MINIJOYSTICK_ABILITYRANGE = 10f;//Distance in pixels when ability is casting in direction of joystick and player is close it is casting on player. Otherwise it is casting in joystick direction.
		public const float MOVE_JOYSTICK_NORMAL_SCALE = 1;
		public const float MOVE_JOYSTICK_NORMAL_TRANSPARENCY = 255f;

		public const float MOVE_JOYSTICK_IDLE_SCALE = 1f;
		public const float MOVE_JOYSTICK_IDLE_TRANSPARENCY = 0.20f;

		public const int DEATH_ZONE = 0;
		public const int NUB_MAX_OFFSET = 160;

		public const float TTL_IN_DEATH_ZONE = 2;

		//Диапазон скоростей при движении в пределах джойстика
		public const float MOVE_JOYSTICK_MOVEPOWER_MAX = 1f;
		public const float MOVE_JOYSTICK_MOVEPOWER_MIN = 0f;


		public const float LONG_PRESSED_TIME = 0.3f;
		public const float DISABLE_ABILITY_BUTTON_ALFA = 0.33f;

		public const float SCALE_JOYSTICK_ICON_NOT_IDLE = 0.9f;
		public const float SCALE_JOYSTICK_ICON_IDLE = 1f;

		#endregion

		#region Prefabs

		public const string PathToAbilityButton = SharedConstants.DataPath + @"GUI/controls/gui_button_ability_minijoystick/AbilityButton.prefab";
		public const string PathToMiniJoystickAbilityButton = SharedConstants.DataPath + @"GUI/controls/gui_button_ability_minijoystick/MiniJoystickAbilityButton.prefab";


		/// <summary>
		/// The path is written as two literals joined with +. The compiler folds them into one
		/// constant string, identical to writing the path whole.
		/// </summary>
		public const string PATH_TO_ABILITY_COOLDOWN_FX = SharedConstants.DataPath + @"FX/UI/"+"Cooldown.prefab";
		public const string PATH_TO_ABILITY_HIGHLIGHT_FX = SharedConstants.DataPath + @"FX/Tutorial/"+"TapHere_Game.prefab";
		public const string PATH_TO_ABILITY_SLIDE_FX = SharedConstants.DataPath + @"FX/Tutorial/"+"SlideHere_Game.prefab";
		public const string PATH_TO_ABILITY_UPGRADE_HIGHLIGHT_FX = SharedConstants.DataPath + @"FX/Tutorial/"+"TapHere_Game_Finger.prefab";
        public const string PATH_TO_ABILITY_CLICK_FX = SharedConstants.DataPath + @"FX/UI/SpellButton_Cast.prefab";
		public const string PATH_TO_ABILITY_LEVEL_UP_FX = SharedConstants.DataPath + @"FX/UI/FX_AbilityRecieved.prefab";
        public const string PATH_TO_ATTACK_CLICK_FX = SharedConstants.DataPath + @"FX/UI/AttackButton_Cast_New.prefab";

		#endregion

		#endregion

		#region Scene swicth

		public const float SWITCH_TO_MAP_DURATION = 0.1f;

		#endregion

		#region HeroInfo Buttons
		public const float MAP_SPEED = 50f; //speed of map in pixels
		public const float UI_CAMERA_Z_OFFSET = 0f;
		#endregion

		#region Heartbeats

		/// <summary>
		/// Grid sizes rise from 200 to 1000 to 5000. MAX_HP_FOR_GRID and the 3100 cutoff are
		/// separate literals, so nothing here keeps them consistent with the sizes when one is
		/// edited.
		/// </summary>
		public const int GUI_HEALTHBAR_SMALL_GRID_SIZE = 200;
		public const int GUI_HEALTHBAR_MEDIUM_GRID_SIZE = 1000;
		public const int GUI_HEALTHBAR_LARGE_GRID_SIZE = 5000;
		public const int MAX_HP_FOR_GRID = 50000;
		public const int GUI_HEALTHBAR_SMALL_GRID_CUTOFF = 3100;
		public const float HP_BAR_MINION_SCALE = 0.5f;
		public const float HP_BAR_ZERO_HEALTH = 0.025f; //2.5% is zero health for game

		#endregion

		#region Minimap

		public const float CTRL_DELTA_TIME = 0.5f;

		public const string MAP_PING = SharedConstants.DataPath + @"GUI/controls/gui_minimap/Ping.prefab";
		public const string MAP_SPAWN_TIMER = SharedConstants.DataPath + @"GUI/controls/gui_minimap/SpawnTimer.prefab";
		/// <summary>
		/// The ping display duration (3.0) is shorter than the ping cooldown (5). If both are read
		/// in the same unit, a ping has vanished before another may be sent.
		/// </summary>
		public const float MINIMAP_PING_POSITION_DURATION = 3.0f;
		public const float MINIMAP_PING_COOLDOWN = 5f;
		public const string PATH_TO_MINIMAP_UNIT_PREFAB = SharedConstants.DataPath + @"GUI/controls/gui_minimap/Unit.prefab";

		public const string FOUNTAIN_NAME_IN_DESCRIPTIONS = "Fountain";
		public const string ROSHAN_NAME_IN_DESCRIPTIONS = "Monster_Roshan";
		public const string BASE_NAME_IN_DESCRIPTIONS = "Base";
		public const string ENEMY_BASE_NAME_IN_DESCRIPTIONS = "EnemyBase";
		public const string RED_SPIDER_NAME_IN_DESCRIPTIONS = "Spider_Red";
		public const string GREEN_SPIDER_NAME_IN_DESCRIPTIONS = "Spider_Green";
		public const string BLUE_SPIDER_NAME_IN_DESCRIPTIONS = "Spider_Blue";
		public const string NEUTRAL_MERCENARY_NAME_IN_DESCRIPTIONS = "Monster_BigStitch";
		public const string TEAM_MERCENARY_NAME_IN_DESCRIPTIONS = "Mercenary_BigStitch";


		/// <summary>
		/// These icon paths start at AssetsPath and include the .png extension, so they name the
		/// texture file itself rather than a prefab under DataPath.
		/// </summary>
		public const string ROSHAN_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_roshan.png";
		public const string SPIDER_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_spider.png";
		public const string BASE_BACK_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_nexus_back.png";
		public const string BASE_FILL_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_nexus_fill.png";
		public const string TOWER_BACK_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_tower_back.png";
		public const string TOWER_FILL_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_tower_fill.png";
		public const string MINION_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_minion.png";
		public const string DEAD_HERO_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_hero_dead.png";
		public const string MAP_ICON_OUTLINE_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_hero_frame.png";
		public const string MERCENARY_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Controls/IngameHUD/Minimap/gui_minimap_mercenary.png";
		#endregion

		#region BattleChat

		/// <summary>
		/// The send cooldown (5.0) is longer than the display time (4.5). In the same unit, one
		/// message has left the screen before the next can be sent.
		/// </summary>
		public const float BATTLE_CHAT_SEND_MESSAGE_COOLDOWN = 5.0f;
		public const float BATTLE_CHAT_SHOW_MESSAGE_TIME = 4.5f;

		#endregion

		#region User profile const

		//Length constants
		public const int MIN_NAME_LENGTH = 3;
		/// <summary>
		/// The validation pattern below only limits which characters are allowed and requires at
		/// least one. Lengths 3 and 12 must therefore be checked separately: "Al" matches the
		/// pattern yet is shorter than MIN_NAME_LENGTH.
		/// </summary>
		public const int MAX_NAME_LENGTH = 12;

		//Validation constants
		public const string NAME_VALIDATION_PATTERN = @"^[a-zA-Z0-9]+$";
		/// <summary>
		/// {0} is wrapped in a rich-text color tag and {1} follows after a space. Formatting with
		/// "Lord" and "Kay" gives "&lt;color=#2F9DE1&gt;Lord&lt;/color&gt; Kay".
		/// </summary>
		public const string TITLE_PATTERN = @"<color=#2F9DE1>{0}</color> {1}";
		public const string TITLE_SINGLE_PATTERN = @"<color=#2F9DE1>{0}</color>";

		#endregion

		#region RuneSet
		public const int MIN_RUNE_SET_LENGTH = 3;
		public const int MAX_RUNE_SET_LENGTH = 12;
		/// <summary>
		/// ^ and $ anchor the whole string and + needs at least one character, so only ASCII
		/// letters and digits pass. "Set01" matches, while "Set 01" and "Set_01" fail. The length
		/// range 3 to 12 repeats the name limits as separate literals.
		/// </summary>
		public const string RUNE_VALIDATION_PATTERN = @"^[a-zA-Z0-9]+$";

		#endregion

		#region Hero screens const

		public const string HERO_ITEM_UPGRADE_FX_PATH = SharedConstants.DataPath + "FX/UI/ItemUpgrade_Item.prefab";
		public const string HERO_ITEM_SELECT_FX_PATH  = SharedConstants.DataPath + "FX/UI/ItemUpgrade_SelectedItem.prefab";

		public const float HERO_ITEM_UPGRADE_DELAY = 0.3f;

		#endregion

		#region Hero roster screen

		public const string HERO_EXP_LEVEL_UP_FX_PATH   = SharedConstants.DataPath + "FX/UI/FX_Meta_LevelUp.prefab";
		public const string HERO_EXP_PROGRESS_FX_PATH   = SharedConstants.DataPath + "FX/UI/FX_Meta_Exp.prefab";
		/// <summary>
		/// Formatting with 150 gives "+150 EXP". The MAX. label is a plain literal, not a
		/// localization key.
		/// </summary>
		public const string HERO_EXP_PROGRESS_FX_FORMAT = "+{0} EXP";
		public const string PROGRESS_BAR_MAX_LABEL      = "MAX.";

		public const float HERO_EXP_UPDATE_LEVEL_UP_TIME  = 0.5f;
		public const float HERO_EXP_UPDATE_ANIMATION_TIME = 1.00f;
		public const int   HERO_EXP_UPDATE_EXP_SPEED      = 400;

		#endregion

		#region Meta currancies

		/// <summary>
		/// Subscription icons come from a Meta/SD folder, while currency and buff icons come from
		/// Icons folders. All of them are full .png paths under AssetsPath.
		/// </summary>
		public const string SUBSCRIPTION_1_ICON_PATH	 = SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Meta/SD/icon_premium.png";
		public const string SUBSCRIPTION_2_ICON_PATH     = SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Meta/SD/subscription_icon_2.png";
		public const string SOFT_CURRENCY_ICON_PATH		 = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/Currencies/gui_currency_soft.png";
		public const string HARD_CURRENCY_ICON_PATH		 = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/Currencies/gui_currency_hard.png";
		public const string UNCOMMON_CURRENCY_ICON_PATH  = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/Currencies/gui_currency_uncommon.png";
		public const string RARE_CURRENCY_ICON_PATH      = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/Currencies/gui_currency_rare.png";
		public const string PLAYER_EXPERIENCE_ICON_PATH  = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/gui_player_experience.png";

		public const string BUFF_PLANETONS_ICON_PATH     = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/Buffs/gui_buff_planetons.png";
		public const string BUFF_ENERGON_ICON_PATH 		 = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/Buffs/gui_buff_energon.png";
		public const string BUFF_ACCOUNT_EXP_ICON_PATH	 = SharedConstants.AssetsPath + @"_CONTENT/GUI/Icons/Buffs/gui_buff_account_exp.png";

		#endregion

		#region PVE Side quests

		public const string QUEST_ITEM_PREFAB_PATH = SharedConstants.DataPath + @"GUI/windows/PVEQuests/PVESideQuestItem.prefab";
		public const string QUEST_STAR_PREFAB_PATH = SharedConstants.DataPath + @"GUI/windows/PVEQuests/PVESideQuestStar.prefab";

		/// <summary>
		/// Formatting EXPERIENCE_REWARD_FORMAT with 200 gives "+200xp". LEVEL_REWARD_FORMAT with 7
		/// gives "&lt;size=44&gt;7&lt;/size&gt;&lt;size=34&gt;lvl&lt;/size&gt;", so rich-text size
		/// tags draw the number larger than its suffix.
		/// </summary>
		public const string EXPERIENCE_REWARD_FORMAT = "+{0}xp";
		public const string LEVEL_REWARD_FORMAT = "<size=44>{0}</size><size=34>lvl</size>";
		#endregion

		#region EXP/LevelUP fx

		/// <summary>
		/// Each team has its own experience and level-up effect, so a change to one side's prefab
		/// path leaves the other side's path unchanged.
		/// </summary>
		public const string BLUE_TEAM_EXPIRIENCE_UP_FX = SharedConstants.DataPath + "FX/UI/ExperienceUp_Blue.prefab";
		public const string BLUE_TEAM_lEVEL_UP_FX      = SharedConstants.DataPath + "FX/UI/LevelUp_Blue.prefab";

		public const string RED_TEAM_EXPIRIENCE_UP_FX = SharedConstants.DataPath + "FX/UI/ExperienceUp_Red.prefab";
		public const string RED_TEAM_lEVEL_UP_FX      = SharedConstants.DataPath + "FX/UI/LevelUp_Red.prefab";

		#endregion

		#region Scoreboard

		public const string SCOREBOARD_TEAMMATE_BOARD_PATH             = SharedConstants.DataPath + @"GUI/windows/4_4_ingamestats_screen/ScoreHeroSlot.prefab";
		public const string SCOREBOARD_TEAMMATE_ARTEFACT_ITEM_PATH     = SharedConstants.DataPath + @"GUI/windows/4_4_ingamestats_screen/ScoreArtefactView.prefab";
		public const string SCOREBOARD_TEAMMATE_BATTLE_ITEM_PATH       = SharedConstants.DataPath + @"GUI/windows/4_4_ingamestats_screen/ScoreBattleItemView.prefab";
		public const string SCOREBOARD_TEAMMATE_RUNE_ITEM_PATH         = SharedConstants.DataPath + @"GUI/windows/4_4_ingamestats_screen/ScoreRuneView.prefab";

		#endregion

		#region Win-Lose fx

		public const string WINLOSE_PATH = SharedConstants.DataPath + "FX/UI/WinLose.prefab";

		#endregion

		#region Daily event popups

		public const string DAILY_EVENT_POPUP_PATH = SharedConstants.DataPath + @"GUI/windows/DailyEvents/DailyEvent.prefab";

		#endregion

		#region Network stats

		/// <summary>
		/// The suffix marks milliseconds, so 15000 is 15 seconds.
		/// </summary>
		public const int DELAY_BEFORE_NETWORK_STAT_MS = 15000;

		#endregion

		#region Missions

		/// <summary>
		/// {0} is replaced with the icon name: "m1" gives ".../_CONTENT/GUI/Missions/m1.png".
		/// MISSION_ICON_PATH_DEFAULT is a separate fixed path to default.png in the same folder.
		/// </summary>
		public const string MISSION_ICON_PATH_FORMAT  = SharedConstants.AssetsPath + @"_CONTENT/GUI/Missions/{0}.png";
		public const string MISSION_ICON_PATH_DEFAULT = SharedConstants.AssetsPath + @"_CONTENT/GUI/Missions/default.png";

		public const string MISSION_DIFFICULT_EASY_ICON_PATH   = SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Meta/SD/missions_difficulty_easy_icon.png";
		public const string MISSION_DIFFICULT_NORMAL_ICON_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Meta/SD/missions_difficulty_normal_icon.png";
		public const string MISSION_DIFFICULT_HARD_ICON_PATH   = SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Meta/SD/missions_difficulty_hard_icon.png";

		#endregion

		#region Heroes animations

		/// <summary>
		/// These fields are static but neither readonly nor const, so any code can reassign them at
		/// run time and every later reader sees the new value.
		/// </summary>
		public static string IdleAnimationName = "Idle";
		public static string DeathAnimationName = "Death";

		#endregion

		#region Prefabs

		/// <summary>
		/// These prefab paths are plain static fields, so unlike the const paths above they are
		/// built when the class initializes and can be reassigned.
		/// </summary>
		public static string LobbyCellPath = SharedConstants.DataPath + @"GUI/windows/3_4_beforebattle_screen/btnHero.prefab";
		public static string LobbyTeammateCellPath = SharedConstants.DataPath + @"GUI/windows/3_4_beforebattle_screen/ctrlTeammate.prefab";
		public static string PlayerAcceptBattleCellPath = SharedConstants.DataPath + @"GUI/windows/GUIMatchmaking/Player_accept_battle.prefab";

		public static string HeroRosterSeparator = SharedConstants.DataPath + @"GUI/windows/2_14_heroroster_screen/PnlHeroSeparator.prefab";
		public static string HeroRosterHeroSlotPath = SharedConstants.DataPath + @"GUI/windows/2_14_heroroster_screen/CtrlHeroSlot.prefab";

		public static string QuestSlotPath = SharedConstants.DataPath + @"GUI/windows/2_8_dailyquests_screen/QuestSlot.prefab";
		public static string QuestsSeparator = SharedConstants.DataPath + @"GUI/windows/2_8_dailyquests_screen/QuestsSeparator.prefab";

		public static string TargetIndicatorPath = SharedConstants.DataPath + @"Decals/TargetSelectors/TargetIndicator.prefab";
		public static string StrongTargetIndicatorPath = SharedConstants.DataPath + @"Decals/TargetSelectors/StrongTargetIndicator.prefab";

		public static string TouchIndicatorPrefabPath = SharedConstants.DataPath + @"GUI/__UNSORTED/TouchIndicator.prefab";

		public static string PROGRESS_BAR_UPDATE_FX = SharedConstants.DataPath + "FX/UI/FX_Progressbar.prefab";

		/// <summary>
		/// static readonly fixes which Color each field holds. Color is a struct, so the stored
		/// value cannot be altered in place through the field either.
		/// </summary>
		public static readonly Color MINIJOYSTICK_CAN_CANCEL_COLOR = Color.red;
		public static readonly Color MINIJOYSTICK_NORMAL_COLOR = Color.white;

		#endregion

		#region MapEditor

		public static float GIZMO_RADIUS = 0.5f;

		/// <summary>
		/// readonly protects only the array reference, not its elements. WAYPOINT_COLORS[0] =
		/// Color.green would change the color for every reader, and an index past the three entries
		/// throws IndexOutOfRangeException.
		/// </summary>
		public static readonly Color[] WAYPOINT_COLORS = {Color.white, Color.blue, Color.red};
		public static readonly Color SPAWNPOINT_COLOR = Color.black;
		public static readonly Color SPAWNGROUP_COLOR = Color.grey;

		public static readonly string PATH_TO_MAP_DATA = SharedConstants.AssetsPath + "LogicResources/Runtime/Data/MapData/";
		/// <summary>
		/// PATH_TO_MAP_DATA ends with a slash, so this format joins folder and name with no
		/// separator. string.Format(PATH_TO_MAP_DATA_FORMAT, PATH_TO_MAP_DATA, "arena") gives the
		/// folder path, then "arena", then SharedConstants.XMLExtension.
		/// </summary>
		public static readonly string PATH_TO_MAP_DATA_FORMAT = "{0}{1}"+SharedConstants.XMLExtension;

		#endregion

		#region MapHealthBars

		/// <summary>
		/// Components are written on the 0–255 scale, and dividing the whole Color by 255f divides
		/// all four channels. On Unity's 0–1 scale, 255 becomes 1.0 and 37 becomes about 0.145, so
		/// an alpha of 255 ends as fully opaque.
		/// </summary>
		public static readonly Color GUI_HEALTHBAR_HERO_COLOR = new Color(37f, 213f, 35f, 255f) / 255f;
		public static readonly Color GUI_HEALTHBAR_ALLY_COLOR = new Color(35f, 186f, 242f, 255f) / 255f;
		public static readonly Color GUI_HEALTHBAR_ENEMY_COLOR = new Color(235f, 64f, 55f, 255f) / 255f;

		#endregion

		#region MapColors
		/// <summary>
		/// HelperExtension.ToUnityColor converts each packed hexadecimal literal once, during class
		/// initialization, not on every read.
		/// </summary>
		public static readonly Color SELECTED_HERO_COLOR      = HelperExtension.ToUnityColor(0x74FF43FF);

		public static readonly Color ALLY_HERO_COLOR          = HelperExtension.ToUnityColor(0x3EAAFEFF);
		/// <summary>
		/// Uses the same literal as ALLY_HERO_COLOR but is a separate field, so editing one leaves
		/// the other unchanged; the enemy pair below works the same way.
		/// </summary>
		public static readonly Color ALLY_DEAD_HERO_COLOR     = HelperExtension.ToUnityColor(0x3EAAFEFF);

		public static readonly Color ENEMY_HERO_COLOR         = HelperExtension.ToUnityColor(0xFF4C54FF);
		public static readonly Color ENEMY_DEAD_HERO_COLOR    = HelperExtension.ToUnityColor(0xFF4C54FF);

		public static readonly Color ENEMY_COMMAND_COLOR         = HelperExtension.ToUnityColor(0xC32F36FF);

		/// <summary>
		/// Each side's tower and nexus fill and back colors repeat that side's command color
		/// literal. Each is its own field, so they can be changed independently.
		/// </summary>
		public static readonly Color ENEMY_TOWER_FILL_COLOR   = HelperExtension.ToUnityColor(0xC32F36FF);
		public static readonly Color ENEMY_TOWER_BACK_COLOR   = HelperExtension.ToUnityColor(0xC32F36FF);
		public static readonly Color ENEMY_NEXUS_FILL_COLOR   = HelperExtension.ToUnityColor(0xC32F36FF);
		public static readonly Color ENEMY_NEXUS_BACK_COLOR   = HelperExtension.ToUnityColor(0xC32F36FF);

		public static readonly Color ALLY_COMMAND_COLOR          = HelperExtension.ToUnityColor(0x3A88EFFF);

		public static readonly Color ALLY_TOWER_FILL_COLOR    = HelperExtension.ToUnityColor(0x3A88EFFF);
		public static readonly Color ALLY_TOWER_BACK_COLOR    = HelperExtension.ToUnityColor(0x3A88EFFF);
		public static readonly Color ALLY_NEXUS_FILL_COLOR    = HelperExtension.ToUnityColor(0x3A88EFFF);
		public static readonly Color ALLY_NEXUS_BACK_COLOR    = HelperExtension.ToUnityColor(0x3A88EFFF);

		public static readonly Color NEUTRAL_COMMAND_COLOR       = HelperExtension.ToUnityColor(0xB5E8FFFF); 

		public static readonly Color ALLY_MINIONS_COLOR       = HelperExtension.ToUnityColor(0x3A88EFFF);
		public static readonly Color ENEMY_MINIONS_COLOR      = HelperExtension.ToUnityColor(0xC32F36FF);

		public static readonly Color ROSHAN_COLOR             = HelperExtension.ToUnityColor(0xB5E8FFFF);
		public static readonly Color DEAD_ROSHAN_COLOR        = HelperExtension.ToUnityColor(0x4A6470B4);

		public static readonly Color SPIDER_COLOR             = HelperExtension.ToUnityColor(0xB5E8FFFF);
		public static readonly Color DEAD_SPIDER_COLOR        = HelperExtension.ToUnityColor(0x4A6470B4);

		public static readonly Color NEUTRAL_MERCENARY_COLOR  = new Color(222f, 115f, 30f, 255f) / 255f;

		#endregion

		#region Killscreen

		public static readonly float DEAD_SCREEN_DRAG_SENSITIVITY = 1.0f;

		#endregion

		#region Summon Ability

		/// <summary>
		/// {0} takes the cast type: a value of 2 gives "summoner_power/cast_type_2".
		/// </summary>
		public static string SPARK_CAST_TARGET_PATTERN = "summoner_power/cast_type_{0}";

		#endregion

		#region Store Card

			#region Promo Card

		public static readonly Color PROMO_NEW_HIGHLIGHT_COLOR = new Color(249f, 153f, 16f, 255f) / 255f;
		public static readonly Color PROMO_NEW_TITLE_COLOR     = new Color(252f, 240f, 223f, 255f) / 255f;

		#endregion

		#region Highlights

		public static readonly string CARD_NEW_HIGHLIGHT_TEXT = "NEW!";
		public static readonly string CARD_HOT_HIGHLIGHT_TEXT = "HOT!";

		public static readonly Color CARD_NEW_BACK_COLOR = HelperExtension.ToUnityColor(0xF8F14BFF);
		public static readonly Color CARD_NEW_TITLE_COLOR = HelperExtension.ToUnityColor(0x8E3901FF);


		public static readonly Color CARD_SALE_BACK_COLOR = HelperExtension.ToUnityColor(0x7BFD53FF);
		public static readonly Color CARD_SALE_TITLE_COLOR = HelperExtension.ToUnityColor(0x006007FF);

		public static readonly Color CARD_HOT_BACK_COLOR = HelperExtension.ToUnityColor(0xFF914FFF);
		public static readonly Color CARD_HOT_TITLE_COLOR = HelperExtension.ToUnityColor(0x881D00FF);

		/// <summary>
		/// The constructor components are already on the 0–1 scale, so no division is needed; this
		/// is opaque black.
		/// </summary>
		public static readonly Color CARD_PROMO_TITLE_COLOR = new Color(0, 0 , 0, 1);

		public static readonly Color CARD_TRIAL_BACK_COLOR = HelperExtension.ToUnityColor(0xD1EBFDCC);
		public static readonly Color CARD_TRIAL_TITLE_COLOR = HelperExtension.ToUnityColor(0x082143FF);

		public static readonly Color CARD_FREE_ROTATION_BACK_COLOR = HelperExtension.ToUnityColor(0x7BFD53CC);
		public static readonly Color CARD_FREE_ROTATION_TITLE_COLOR = HelperExtension.ToUnityColor(0x006007FF);



		public static readonly string CARD_TRIAL_TEXT = "TRIAL";
		public static readonly string CARD_FREE_ROTATION_TEXT = "FREE";


		#endregion

		#endregion

		#region ItemMall

		/// <summary>
		/// Divider colors use packed literals, while highlight and title colors use the 0–255 form
		/// divided by 255f. Both forms end as Unity Color values.
		/// </summary>
		public static readonly Color ITEM_MALL_NEW_DIVIDER_COLOR    = HelperExtension.ToUnityColor(0xF2FF29FF);
		public static readonly Color ITEM_MALL_NEW_HIGHLIGHT_COLOR  = new Color(242f, 42f, 255f, 255f) / 255f;
		public static readonly Color ITEM_MALL_NEW_TITLE_COLOR      = new Color(233f, 174f, 255f, 255f) / 255f;

		public static readonly Color ITEM_MALL_SALE_DIVIDER_COLOR   = HelperExtension.ToUnityColor(0x8AFD65FF);
		public static readonly Color ITEM_MALL_SALE_HIGHLIGHT_COLOR = new Color(19f, 216f, 61f, 255f) / 255f;
		public static readonly Color ITEM_MALL_SALE_TITLE_COLOR     = new Color(37f, 235f, 79f, 255f) / 255f;

		public static readonly Color ITEM_MALL_HOT_DIVIDER_COLOR    = HelperExtension.ToUnityColor(0xFFB32EFF);
		/// <summary>
		/// Has the same components as PROMO_NEW_HIGHLIGHT_COLOR (249, 153, 16, 255) but is a
		/// separate field, so the two do not change together.
		/// </summary>
		public static readonly Color ITEM_MALL_HOT_HIGHLIGHT_COLOR  = new Color(249f, 153f, 16f, 255f) / 255f;
		public static readonly Color ITEM_MALL_HOT_TITLE_COLOR      = new Color(255f, 202f, 118f, 255f) / 255f;
		#endregion

		#region Mission Send Banner

		/// <summary>
		/// Each component is divided on its own, and the three-argument constructor sets alpha to
		/// 1. The field is not readonly, so it can be replaced at run time.
		/// </summary>
		public static Color HIGHLIGHTED_QUESTSLOT_BACKGROUND_COLOR = new Color(28.0f/255.0f, 97.0f/255.0f, 237.0f/255.0f);

		public static readonly float BEFORE_LEVEL_FX_PROGRESS = 0.9f;

		/// <summary>
		/// Only three MvpRangeType keys are present, so the indexer throws KeyNotFoundException for
		/// any key not listed, while TryGetValue avoids that. readonly protects the dictionary
		/// reference, not its contents, so entries can still be added or replaced.
		/// </summary>
		public static readonly Dictionary<MvpRangeType, string> PLAYER_IMPACT_ICON_URL = new Dictionary<MvpRangeType, string>
		{
			{ MvpRangeType.Locked, SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Shared/HD/gui_icon_heroImpact_1.png" },
			{ MvpRangeType.LevelUp, SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Shared/HD/gui_icon_heroImpact_2.png" },
			{ MvpRangeType.Unlocked, SharedConstants.AssetsPath + @"_CONTENT/GUI/UI/Shared/HD/gui_icon_heroImpact_3.png" }
		};
		#endregion

		#region Mission difficult icons

		public static readonly Color MISSION_DIFFICULT_EASY_COLOR	 = new Color(100f, 223f, 75f, 255f) / 255f;
		public static readonly Color MISSION_DIFFICULT_NORMAL_COLOR	 = new Color(226f, 228f, 42f, 255f) / 255f;
		public static readonly Color MISSION_DIFFICULT_HARD_COLOR	 = new Color(240f, 122f, 122f, 255f) / 255f;

		#endregion

		#region Sound emitter

		/// <summary>
		/// Each ID is a 32-bit value that AkUtilities.ShortIDGenerator computes from the event name
		/// when the class initializes. The name must match the sound event name exactly: a typo
		/// yields a different number, not an exception.
		/// </summary>
		public static uint DEFAULT_BUTTON_TAP_SOUND_ID	     = AkUtilities.ShortIDGenerator.Compute("default_button_tap");
		public static uint DEFAULT_TOGGLE_TAP_SOUND_ID   	 = AkUtilities.ShortIDGenerator.Compute("default_checkbox_tap");
		public static uint DEFAULT_TOGGLE_PANEL_SOUND_ID 	 = AkUtilities.ShortIDGenerator.Compute("default_toggle_panel");

		public static uint ERROR_SHOW_SOUND_ID               = AkUtilities.ShortIDGenerator.Compute("error_show");

		public static uint BROADCAST_COUNTDOWN_TICK_SOUND_ID  = AkUtilities.ShortIDGenerator.Compute("broadcast_countdown_tick");
		public static uint BROADCAST_COUNTDOWN_START_SOUND_ID = AkUtilities.ShortIDGenerator.Compute("broadcast_countdown_start");

		public static uint VICTORY_ANNOUNCEMENT_SOUND_ID      = AkUtilities.ShortIDGenerator.Compute("victory_announcement");
		public static uint VICTORY_BACKGROUND_SOUND_ID        = AkUtilities.ShortIDGenerator.Compute("victory_back_sound");
		public static uint DEFEAT_ANNOUNCEMENT_SOUND_ID       = AkUtilities.ShortIDGenerator.Compute("defeat_announcement");
		public static uint DEFEAT_BACKGROUND_SOUND_ID         = AkUtilities.ShortIDGenerator.Compute("defeat_back_sound");

		public static uint ANNOUNCE_BACKGROUND_SOUND_ID		        = AkUtilities.ShortIDGenerator.Compute("announce_back_sound");
		public static uint MINION_SPAWNED_ANNOUNCEMENT_SOUND_ID     = AkUtilities.ShortIDGenerator.Compute("minion_spawned_announcement");
		public static uint YOU_SLAIN_ENEMY_ANNOUNCEMENT_SOUND_ID    = AkUtilities.ShortIDGenerator.Compute("you_slain_enemy_announcement");
		public static uint YOU_SLAIN_BY_ENEMY_ANNOUNCEMENT_SOUND_ID = AkUtilities.ShortIDGenerator.Compute("you_slain_by_enemy_announcement");
		public static uint ALLY_SLAIN_ANNOUNCEMENT_SOUND_ID         = AkUtilities.ShortIDGenerator.Compute("ally_slain_announcement");
		public static uint ENEMY_SLAIN_ANNOUNCEMENT_SOUND_ID        = AkUtilities.ShortIDGenerator.Compute("enemy_slain_announcement");
		public static uint EXECUTED_ANNOUNCEMENT_SOUND_ID           = AkUtilities.ShortIDGenerator.Compute("executed_announcement");

		public static uint ALLY_SLAIN_ARCHON_ANNOUNCEMENT_SOUND_ID  = AkUtilities.ShortIDGenerator.Compute("ally_slain_archon_announcement");
		public static uint ENEMY_SLAIN_ARCHON_ANNOUNCEMENT_SOUND_ID = AkUtilities.ShortIDGenerator.Compute("enemy_slain_archon_announcement");
		public static uint ALLY_SLAIN_QUEEN_ANNOUNCEMENT_SOUND_ID   = AkUtilities.ShortIDGenerator.Compute("ally_slain_archon_announcement");
		public static uint ENEMY_SLAIN_QUEEN_ANNOUNCEMENT_SOUND_ID  = AkUtilities.ShortIDGenerator.Compute("enemy_slain_archon_announcement");

		/// <summary>
		/// Keep the hashed strings verbatim, including their spelling. Changing any letter changes
		/// the computed ID, and it no longer matches the event it hashed before.
		/// </summary>
		public static uint ALLY_TURRET_DESTOYED_ANNOUNCEMENT_SOUND_ID  = AkUtilities.ShortIDGenerator.Compute("ally_turret_destoyed_announcement");
		public static uint ENEMY_TURRET_DESTOYED_ANNOUNCEMENT_SOUND_ID = AkUtilities.ShortIDGenerator.Compute("enemy_turret_destoyed_announcement");

		public static uint ALLY_MINION_DESTOY_TURRET_ANNOUNCEMENT_SOUND_ID  = AkUtilities.ShortIDGenerator.Compute("ally_minion_destroy_turret_announcement");
		public static uint ENEMY_MINION_DESTOY_TURRET_ANNOUNCEMENT_SOUND_ID = AkUtilities.ShortIDGenerator.Compute("enemy_minion_destroy_turret_announcement");

		public static uint DOUBLE_KILL_ANNOUNCEMENT_SOUND_ID		= AkUtilities.ShortIDGenerator.Compute("double_kill_announcement");
		public static uint TRIPPLE_KILL_ANNOUNCEMENT_SOUND_ID 		= AkUtilities.ShortIDGenerator.Compute("tripple_kill_announcement");
		public static uint KILLING_SPREE_ANNOUNCEMENT_SOUND_ID 		= AkUtilities.ShortIDGenerator.Compute("killing_spree_announcement");
		public static uint RAMPAGE_ANNOUNCEMENT_SOUND_ID 			= AkUtilities.ShortIDGenerator.Compute("rampage_announcement");
		public static uint DOMINATING_ANNOUNCEMENT_SOUND_ID			= AkUtilities.ShortIDGenerator.Compute("dominating_announcement");
		public static uint GODLIKE_ANNOUNCEMENT_SOUND_ID			= AkUtilities.ShortIDGenerator.Compute("godlike_announcement");
		public static uint ACE_ANNOUNCEMENT_SOUND_ID				= AkUtilities.ShortIDGenerator.Compute("ace_announcement");

		#endregion

		#region Rewards queues

		/// <summary>
		/// These are mutable static short fields. The queue ids 1, 3 and 8 are plain literals, with
		/// nothing deriving one from another.
		/// </summary>
		public static short DEFAULT_REWARD_QUEUE_ID   = 1;
		public static short DEFAULT_NEWBIE_REWARD_QUEUE_ID = 3;
		public static short DEFAUL_MOUNTH_QUEUE_ID = 8;

		#endregion

	    #region Artefact
			
	    public static readonly string ARTEFACT_LEVEL_TEXT_KEY = "artefacts/artefact_level";

        
	    /// <summary>
	    /// Dividing by the int 255 works because the int converts to float for Color's division
	    /// operator. Each table covers only Common, Uncommon and Legendary.
	    /// </summary>
	    public static readonly Dictionary<SparkRarity, Color> ARTEFACT_RARITY_FRAME_COLOR = new Dictionary<SparkRarity, Color>
        {
            { SparkRarity.Common,    new Color(92f,  142f, 162f, 255f) / 255 },
            { SparkRarity.Uncommon,  new Color(230f, 95f,  255f, 255f) / 255 },
            { SparkRarity.Legendary, new Color(255f, 164f, 64f,  255f) / 255 }
        };

        /// <summary>
        /// GetArtefactRarityAsLocalizedString indexes this table and ARTEFACT_RARITY_TEXT_KEY
        /// directly. A rarity that is added to only one of them makes that helper throw
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<SparkRarity, Color> ARTEFACT_RARITY_TEXT_COLOR = new Dictionary<SparkRarity, Color>
        {
            { SparkRarity.Common,    new Color(171f, 209f, 255f, 255f) / 255 },
            { SparkRarity.Uncommon,  new Color(50f,  166f, 255f, 255f) / 255 },
            { SparkRarity.Legendary, new Color(231f, 105f, 255f, 255f) / 255 }
        };

        /// <summary>
        /// Four components of 255 divided by 255 give 1, which is opaque white.
        /// GetArtefactTypeAsLocalizedString passes this color to the type template.
        /// </summary>
        public static readonly Color ARTEFACT_TYPE_TEXT_COLOR = new Color(255f, 255f, 255f, 255f) / 255;
			
	    /// <summary>
	    /// The key names do not follow the enum names: Uncommon maps to a "rare" key and Legendary
	    /// to an "epic" key. The displayed rarity text therefore comes from these keys, not from
	    /// the enum value's name.
	    /// </summary>
	    public static readonly Dictionary<SparkRarity, string> ARTEFACT_RARITY_TEXT_KEY = new Dictionary<SparkRarity, string>
	    {
	        { SparkRarity.Common, "artefacts/artefact_rarity_common" },
	        { SparkRarity.Uncommon, "artefacts/artefact_rarity_rare" },
	        { SparkRarity.Legendary, "artefacts/artefact_rarity_epic"}
	    };

	    public static readonly string ARTEFACT_TYPE_TEXT_KEY = "artefacts/artefact_type_spark";

	    /// <summary>
	    /// Folder and file name are joined with +. As static readonly fields rather than const,
	    /// these strings are built when the class initializes.
	    /// </summary>
	    public static readonly string ARTEFACT_TYPE_FRAME_PATH = SharedConstants.AssetsPath + @"_CONTENT/GUI/Windows/Reward/" + "artefacts_frame_spark.png";
	    public static readonly string ARTEFACT_TYPE_LENS_PATH  = SharedConstants.AssetsPath + @"_CONTENT/GUI/Windows/Reward/" + "artefacts_lens_spark.png";

		public static readonly Color BATTLE_ITEM_NAME_TEXT_COLOR = new Color(243f, 250f, 255f, 255f) / 255;
		public static readonly Color BATTLE_ITEM_PASSIVE_ABILITY_TEXT_COLOR = new Color(104f, 172f, 225f, 255f) / 255;


        /// <summary>
        /// These character counts are plain static shorts. GetLocalizedAlertMessage shows how one
        /// is used: it passes ALERT_DESCRIPTION_CHARACTERS_COUNT to ScriptLocalization.Get, and the
        /// short converts implicitly. None is readonly, so reassigning one changes every later
        /// lookup that reads it.
        /// </summary>
        public static short ABILITY_DESCRIPTION_IN_SUMMORY_CHARACTERS_COUNT = 60;
        public static short SPARK_DESCRIPTION_META_CHARACTERS_COUNT = 49;
        public static short SPARK_DESCRIPTION_INGAME_CHARACTERS_COUNT = 40;
        public static short RUNE_DESCRIPTION_CHARACTERS_COUNT = 44;
        public static short SKIN_NAME_IN_HERO_INFO_CHARACTERS_COUNT = 24;
        public static short WARNING_RUNE_DESCRIPTION_CHARACTERS_COUNT = 50;
        public static short NEWS_DESCRIPTION_CHARACTERS_COUNT = 67;
        public static short ITEM_DESCRIPTION_CHARACTERS_COUNT = 46;
        public static short ALERT_DESCRIPTION_CHARACTERS_COUNT = 66;
        public static short SUBSCRIPTION_DESCRIPTION_CHARACTERS_COUNT = 96;
        public static short ITEMMALL_DESCRIPTION_CHARACTERS_COUNT = 24;
        public static short ABILITY_IN_BATTLE_DESCRIPTION_CHARACTERS_COUNT = 110;
        public static short SUBSCRIPTION_ACCEPT_DESCRIPTION_CHARACTERS_COUNT = 90;
        public static short MISSION_CART_CHARACTERS_COUNT = 35;
        public static short ABILITY_DESCRIPTION_IN_LOBBY_CHARACTERS_COUNT = 40;
        public static short DAILY_CHEST_DESCRIPTION_CHARACTERS_COUNT = 32;
        public static short QUEST_DESCRIPTION_CHARACTERS_COUNT = 27;
        public static short DIALOGUE_DESCRIPTION_CHARACTERS_COUNT = 58;
        public static short ACHIEVMENT_DESCRIPTION_CHARACTERS_COUNT = 45;
        public static short FRIEND_REQUEST_STATUS_CHARACTERS_COUNT = 7;
        public static short TOOLTIP_DESCRIPTION_CHARACTERS_COUNT = 35;
        public static short FULLSCREEN_DESCRIPTION_CHARACTERS_COUNT = 148;
        public static short CHAT_MESSAGE_CHARACTERS_COUNT = 78;
        public static short CHAT_WIDGET_MESSAGE_CHARACTERS_COUNT = 110;

		public static readonly string MAIL_DATA_CACHE_TAG = "ImagesFromMails";

        #endregion

		#region Battle Item

		public const int MAX_ARTEFACTS_COUNT = 5;
		public const short STARRED_SPARK_ARTEFACTS = 4;
		public const short STARRED_BATTLE_ARTEFACTS = 8;
		public const int MAX_BATTLE_ITEMS_COUNT = 6;
		public const int BATTLE_ITEMS_BUILDS_COUNT = 3;
		public const int MAX_BATTLE_ITEMS_TOP_BUILDS_PER_HERO = 10;
		/// <summary>
		/// Build names are limited to 3 through 16 characters, a range wider than the 12-character
		/// limit on player names above.
		/// </summary>
		public const int MIN_BUILD_NAME_LENGTH = 3;
		public const int MAX_BUILD_NAME_LENGTH = 16;
		public const int INVALID_BATTLE_ITEM_ID = 0;

		/// <summary>
		/// Like the keys at the top of the class, these are exact strings looked up by value, so
		/// renaming one orphans whatever was saved under the old name.
		/// </summary>
		public const string PLAYER_PREFS_SYNC_PVP_WINS_ON_FIRST_LAUNCH = "PlayerPrefsSyncPVPWinsOnFirstLaunch";
		public const string PLAYER_PREFS_TOTAL_SYNC_PVP_BATTLES_ON_FIRST_LAUNCH = "PlayerPrefsTotalSyncPVPBattlesOnFirstLaunch";
		public const string PLAYER_PREFS_ASYNC_PVP_WINS_ON_FIRST_LAUNCH = "PlayerPrefsAsyncPVPWinsOnFirstLaunch";
        #endregion

		#region Chat System

		/// <summary>
		/// Wrap a nickname as START + nick + FINISH: "Ann" becomes
		/// "&lt;color=#f1d94fff&gt;Ann&lt;/color&gt;". The opening tag uses an eight-digit color
		/// that includes alpha.
		/// </summary>
		public const string CHAT_NICK_COLOR_TAG_START = "<color=#f1d94fff>";
		public const string CHAT_NICK_COLOR_TAG_FINISH = "</color>";

		#endregion

		#region Other

		public const int LEAGUE_LOCAL_PUSH_NEW_SEASON_MAX_SENT_COUNT = 2;

		/// <summary>
		/// Battle has a high rate (60) and a standard rate (30), and the meta rate repeats the
		/// standard value as a separate literal.
		/// </summary>
		public const int BATTLE_HIGH_FPS = 60;
		public const int BATTLE_STANDARD_FPS = 30;
		public const int META_FPS = 30;

		/// <summary>
		/// The per-session and per-day caps (1 and 3) are static readonly ints, not const, so they
		/// are read at run time rather than inlined into callers.
		/// </summary>
		public static readonly int SPECIAL_OFFER_MAX_PER_SESSION = 1;
		public static readonly int SPECIAL_OFFER_MAX_PER_DAY = 3;
		public static readonly string SPECIAL_OFFER_CURRENT_COUNT_PER_DAY_KEY = "SpecialOfferCurrentCountPerDay";
		public static readonly string SPECIAL_OFFER_LAST_SHOW_DATE_KEY = "SpecialOfferLastShowDate";

		#endregion

	    #region Helpers

	    /// <summary>
	    /// Looks up the rarity's text color and its localization key in the two rarity tables and
	    /// localizes the rarity name. It then fills the localized
	    /// "artefacts_collection_screen/info_rarity" template with the color's hex form as argument
	    /// 0 and the name as argument 1. A rarity missing from either table throws
	    /// KeyNotFoundException before any formatting.
	    /// </summary>
	    public static string GetArtefactRarityAsLocalizedString(SparkRarity rarity)
        {
            var rarityColor = ARTEFACT_RARITY_TEXT_COLOR[rarity];

            var rarityTypeText = I2.Loc.ScriptLocalization.Get(ARTEFACT_RARITY_TEXT_KEY[rarity]);

            return StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("artefacts_collection_screen/info_rarity"), rarityColor.ToRGBHex(), rarityTypeText);
        }

        /// <summary>
        /// Follows the same steps as the rarity helper but takes no parameter. The fixed white
        /// ARTEFACT_TYPE_TEXT_COLOR and the single type key fill the localized
        /// "artefacts_collection_screen/info_type" template as arguments 0 and 1.
        /// </summary>
        public static string GetArtefactTypeAsLocalizedString()
        {
            var rarityColor = ARTEFACT_TYPE_TEXT_COLOR;

            var rarityTypeText = I2.Loc.ScriptLocalization.Get(ARTEFACT_TYPE_TEXT_KEY);

            return StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("artefacts_collection_screen/info_type"), rarityColor.ToRGBHex(), rarityTypeText);
        }

        /// <summary>
        /// The level is the only format argument to the localized short-level template, so level 5
        /// passes 5 in place of {0}.
        /// </summary>
        public static string GetLevelAsLocalizedString(int level)
        {
            return StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("artefacts/artefact_level_short"), level);
        }

        /// <summary>
        /// Passes the key together with true and ALERT_DESCRIPTION_CHARACTERS_COUNT (66) to the
        /// localization lookup, so every alert text is fetched with the same settings. Changing
        /// that shared field affects every alert.
        /// </summary>
        public static string GetLocalizedAlertMessage(string key)
        {
            return I2.Loc.ScriptLocalization.Get(key, true, ALERT_DESCRIPTION_CHARACTERS_COUNT);
        }

        #endregion

	}
}
