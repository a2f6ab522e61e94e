/*
 * The game's language as the statistics events report it: the language I2 Localization shows.
 */
public static class LocalizationController
{
	public static string CurrentLanguage
	{
		get { return I2.Loc.LocalizationManager.CurrentLanguage; }
	}
}
