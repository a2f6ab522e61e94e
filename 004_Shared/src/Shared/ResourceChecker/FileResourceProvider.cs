/*
 * Supplies resource bytes read from files under a base folder joined with the requested name by
 * Path.Combine; a missing file yields null instead of an exception.
 */
using System.IO;

namespace Shared.ResourceChecker
{
	public class FileResourceProvider : IResourceContentProvider
	{
		private string					mDataSubFolder;
		
		public FileResourceProvider(string dataSubFolder)
		{
			mDataSubFolder = dataSubFolder;
		}
		#region IResourceContentProvider implementation
		
		byte[] IResourceContentProvider.GetResourceBytes (string name)
		{
			string path = Path.Combine(mDataSubFolder, name);
			if (File.Exists(path))
			{
				byte[] data = File.ReadAllBytes(path);
				return data;
			}
			return null;
		}
		
		#endregion
	}
}
