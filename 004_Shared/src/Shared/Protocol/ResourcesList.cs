/*
 * The resources a battle needs loaded before it starts, as the battle server lists them in the
 * battle description: their "Assets/..." paths.
 */
using System.Collections.Generic;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class ResourcesList : IDataStruct
	{
		private string[] mPaths;

		public ResourcesList()
		{
		}

		public ResourcesList(IEnumerable<string> paths)
		{
			mPaths = new List<string>(paths).ToArray();
		}

		public IEnumerable<string> Paths { get { return mPaths ?? new string[0]; } }

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref mPaths);
			return true;
		}
	}
}
