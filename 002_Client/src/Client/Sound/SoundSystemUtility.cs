/*
 * Where the sound banks that ship with the game are: Wwise's own platform folder.
 */
namespace Client.Sound
{
	public static class SoundSystemUtility
	{
		public static string GetPlatformBasePath ()
		{
			return AkBasePathGetter.GetPlatformBasePath ();
		}
	}
}
