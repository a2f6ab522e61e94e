/*
 * Holds the member ids of a friend group and serializes them as one long array.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class FriendsGroupInfo : IDataStruct
		{
				public long[] group;


				public FriendsGroupInfo()
				{ }


				public FriendsGroupInfo(long[] group)
				{
						this.group = group;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref group);
						return true;
				}
		}
}
