/*
 * Stand-in for I2 Localization (not the vendor's code): the overloads of ScriptLocalization the
 * battle screens and the social networks call, and the generated term classes they name (I2 generates one static class
 * per term category, one property per term). Right-to-left fixing does nothing here: the texts
 * are English.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL = 0)
		{
			return Get(Term);
		}

		/// <summary>The translation of the term, or the term itself when there is none.</summary>
		public static string GetUseKeyIfEmpty(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0)
		{
			string translation = Get(Term);
			return string.IsNullOrEmpty(translation) ? Term : translation;
		}

		public static class common
		{
			public static string confirm_button_text { get { return Get("common/confirm_button_text"); } }
			public static string cancel_button_text { get { return Get("common/cancel_button_text"); } }
		}

		public static class errors
		{
			public static string unexpected_error_text { get { return Get("errors/unexpected_error_text"); } }
		}

		public static class warnings
		{
			public static string inactive_user_warn_title { get { return Get("warnings/inactive_user_warn_title"); } }
			public static string inactive_user_warn_text { get { return Get("warnings/inactive_user_warn_text"); } }
			public static string not_enough_resources_title { get { return Get("warnings/not_enough_resources_title"); } }
			public static string not_enough_resources_for_upgrade_item { get { return Get("warnings/not_enough_resources_for_upgrade_item"); } }
			public static string not_enough_resourses_for_autoplay_text { get { return Get("warnings/not_enough_resourses_for_autoplay_text"); } }
		}
	}
}
