/*
 * Key string naming the highlight whose end this trigger watches.
 */
namespace Shared.Battle {
	public static class PVETriggerHiglightEndedConstants {
		public const string HIGHLIGHT_ID = "HighlightID";
	}
}
