/*
 * Defines string constants for external-resource paths, config resource ids and scene names.
 * IsGameScene classifies a scene name against a fixed subset of those names.
 */
using System;

namespace ExtResources
{
	public static class Consts
	{
		public const string clientResourceFolder = "extres";
		public const string srvPathToExtResFolder = clientResourceFolder + "/";
		/// <summary>
		/// Builds up to "extres/extresver.txt".
		/// </summary>
		public const string srvPathToExtResVersionFile = srvPathToExtResFolder + "extresver.txt";
		public const string overrideSrvPathToExtResVersionFile = "extres_override";

		public const int maxTimeQuant = 10;

		public const string clientConfigServerFolder = "config";
		public const string clientConfigFileName = "client_config";
		public const string clientConfigFileExt = ".xml";
		/// <summary>
		/// Builds "config/client_config". The ".xml" extension is kept separate in
		/// clientConfigFileExt.
		/// </summary>
		public const string clientConfigResId = clientConfigServerFolder + "/" + clientConfigFileName;
		
		public const string sharedConfigServerFolder = clientConfigServerFolder;
		public const string sharedConfigFileName = "shared_config";
		public const string sharedConfigFileExt = clientConfigFileExt;
		/// <summary>
		/// Shares the config folder and extension, giving "config/shared_config".
		/// </summary>
		public const string sharedConfigResId = sharedConfigServerFolder + "/" + sharedConfigFileName;
		
		public const string battle_scene_3x3 = "BattleScene_3x3";
		public const string battle_scene_pve_1 = "BattleScene_PVE_1";
		public const string balance_polygon = "BattleScene_BalancePolygon";
		public const string Polygon = "Polygon";
		
		public const string lobby_scene = "__Lobby";
		public const string startup_scene = "startup";

		public const string BATTLE_LOADING_PVP_SCENE = "BattleLoading";
		public const string BATTLE_LOADING_PVE_SCENE = "BattleLoading_PVE";

		public const string ui_test_scene = "UITest";
		
		public const string battle_ui = "BattleUI";
		public const string battle_ui_PVE = "BattleUI_PVE";
		
		public const string loading = "Loading";
		public const string QUESTS_SCENE = "Quests";
		public const string BATTLE_REWARDS_SCENE = "BattleRewards";
		/// <summary>
		/// Has the same value as startup_scene, so both name the "startup" scene.
		/// </summary>
		public const string PARTY_MATCHMAKING_SCENE = "startup";
		public const string PVE_MENU_SCENE = "PVEMenu";

		/// <summary>
		/// Returns true for null or empty names and for the lobby, startup, loading, battle UI,
		/// quests, rewards and PVE menu scenes. Battle scenes such as "BattleScene_3x3" and the
		/// polygon and UI test scenes return false. The CompareTo checks use culture-sensitive
		/// comparison, while the checks using == compare ordinally.
		/// </summary>
		public static bool IsGameScene(string sceneName)
		{
			if(string.IsNullOrEmpty(sceneName))
			{
				return true;
			}
			bool res = false;
			res = res || sceneName.CompareTo(lobby_scene) == 0;
			res = res || sceneName.CompareTo(startup_scene) == 0;
			res = res || sceneName.CompareTo(BATTLE_LOADING_PVP_SCENE) == 0;
			res = res || sceneName.CompareTo(BATTLE_LOADING_PVE_SCENE) == 0;
			res = res || sceneName.CompareTo(battle_ui) == 0;
			res = res || sceneName.CompareTo(battle_ui_PVE) == 0;
			res = res || sceneName.CompareTo(loading) == 0;
			res = res || sceneName == QUESTS_SCENE;
			res = res || sceneName == BATTLE_REWARDS_SCENE;
			res = res || sceneName == PVE_MENU_SCENE;

			return res;
		}
	}
}
