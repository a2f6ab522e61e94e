/*
 * Compile-time string constants "BattleHelpId" and "BattleHelpImagePath" for the show-battle-help
 * action.
 */
namespace Shared.Battle
{
	public static class PVEActionShowBattleHelpWindowConstants
	{
		public const string BATTLE_HELP_ID = "BattleHelpId";
		public const string BATTLE_HELP_IMAGE_PATH = "BattleHelpImagePath";
	}
}
