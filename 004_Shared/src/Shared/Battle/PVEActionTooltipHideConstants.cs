/*
 * Single compile-time string constant "ID" for the tooltip-hide action.
 */
namespace Shared.Battle
{
	public static class PVEActionTooltipHideConstants
	{
		public const string ID = "ID";
	}
}
