/*
 * Paths the client's constants are built on (const, as Client.Constants concatenates them at
 * compile time): the project's assets folder, the game data under it (windows, prefabs, FX) and
 * the extension of the XML data files.
 */
public static class SharedConstants
{
	public const string AssetsPath = "Assets/";
	public const string DataPath = AssetsPath + "_DATA/";
	public const string XMLExtension = ".xml";
}
