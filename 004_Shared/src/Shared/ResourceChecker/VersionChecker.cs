/*
 * Computes a combined MD5 fingerprint of two fixed resource files fetched through an
 * IResourceContentProvider. Each file's lowercase hex MD5 is appended in list order, and the UTF-8
 * bytes of that text are hashed again. RefreshHash stores the result and reports whether one was
 * produced.
 */
using static Log;

namespace Shared.ResourceChecker
{
	public interface IResourceContentProvider
	{
		byte[] GetResourceBytes(string name);
	}
	
	public class ResourceChecker
	{
		public 							string ResourceHash { get; protected set; }
		
		static string[] mControlFiles = { "Assets/LogicResources/Runtime/Logic/Blobs/algorithms.bytes", "Assets/LogicResources/Runtime/Logic/Blobs/resources.bytes" };
		IResourceContentProvider		mProvider;
		
		public ResourceChecker(IResourceContentProvider provider)
		{
			mProvider = provider;
		}

		protected string CalculateHash()
		{
			string hash = string.Empty;
			foreach(string mControlFile in mControlFiles)
			{
				byte[] data = mProvider.GetResourceBytes(mControlFile);
				if (data == null)
				{
					// Any missing file aborts with null, leaving ResourceHash null and RefreshHash
					// returning false.
					return null;
				}
				hash += MD5Helper.msdnGetMd5Hash(data);
			}
			if (string.IsNullOrEmpty(hash))
			{
				return null;
			}

			return MD5Helper.msdnGetMd5Hash(System.Text.Encoding.UTF8.GetBytes(hash));

		}
		
		public bool RefreshHash()
		{
			ResourceHash = CalculateHash();
			if (string.IsNullOrEmpty(ResourceHash))
			{
				return false;
			}
			
			return true;
		}
	}
}
