/*
 * Key string naming the dialog whose end this trigger watches.
 */
namespace Shared.Battle {
	public static class PVETriggerDialogEndedConstants {
		public const string DIALOG_ID = "DialogID";
	}
}
