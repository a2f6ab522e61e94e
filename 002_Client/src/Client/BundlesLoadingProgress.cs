/*
 * How far the loading of bundle balls has got, in bytes: all that was asked for, the part of it
 * that comes from the server, and what is loaded so far; Error is the last error met (null when
 * none). Progress is LoadedSize of SizeToLoad, 1 when nothing is to be loaded.
 */
namespace Client
{
	public class BundlesLoadingProgress
	{
		public ulong SizeToLoad { get; set; }
		public ulong SizeToDownload { get; set; }
		public ulong LoadedSize { get; set; }
		public string Error { get; set; }

		public float Progress
		{
			get { return SizeToLoad == 0 ? 1f : (float)LoadedSize / SizeToLoad; }
		}
	}
}
