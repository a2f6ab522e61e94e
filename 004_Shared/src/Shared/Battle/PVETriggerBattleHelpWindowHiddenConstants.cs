/*
 * Single compile-time string constant "WindowID" for the help-window-hidden trigger.
 */
namespace Shared.Battle
{
	public static class PVETriggerBattleHelpWindowHiddenConstants
	{
		public const string WINDOW_ID = "WindowID";
	}
}
