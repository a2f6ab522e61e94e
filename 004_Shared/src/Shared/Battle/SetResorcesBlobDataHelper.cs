/*
 * Holds the records of the resources blob (resources.bytes, see BlobDataProvider), set at
 * start-up (ResourceSystem.ReloadBlobs); null until set.
 */
using System.Collections.Generic;

namespace Shared.Battle
{
	public static class SetResorcesBlobDataHelper
	{
		public static Dictionary<int, byte[]> ResorcesBlobData { get; private set; }

		public static void SetResorcesBlobData(Dictionary<int, byte[]> data)
		{
			ResorcesBlobData = data;
		}
	}
}
