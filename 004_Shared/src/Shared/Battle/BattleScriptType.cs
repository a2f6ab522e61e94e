namespace Shared.Battle {
	public enum BattleScriptType : byte {
		Basic_1x1,
		Basic_3x3,
		BattleScene_PVE_1,
		BattleScene_PVE_2,
		PerfTest,
		BattleScene_BalancePolygon,
		BattleScene_Spotlights_Scene,
		// Locations a player joins from the menus: R101 is the first, max one past the last.
		R101,
		Pve,
		Duo,
		Demo,
		max,

		//---Items after this mark are service and doesn't mean any input ability
		Invalid
	}
}
