/*
 * Compile-time string constants "ID" and "Text" for the tooltip-show action.
 */
namespace Shared.Battle
{
	public static class PVEActionTooltipShowConstants
	{
		public const string ID = "ID";
		public const string Text = "Text";
	}
}
