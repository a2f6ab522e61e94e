/*
 * What a quest gives: currencies, experience for given heroes, and experience for the account.
 * Each part may be missing (null).
 */
using Shared.BinarySerializer;

namespace Shared.Meta.Rewards
{
	public class Reward : IDataStruct
	{
		public Currencies resources;
		public Experience[] experiences;
		public Experience accountExperience;

		public Reward()
		{
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref resources);
			dst.Add(ref experiences);
			dst.Add(ref accountExperience);
			return true;
		}

		/// <summary>
		/// Experience for the hero with the description id, or for the account (id 0).
		/// </summary>
		public class Experience : IDataStruct
		{
			public short id;
			public int value;

			public Experience()
			{
			}

			public Experience(short id, int value)
			{
				this.id = id;
				this.value = value;
			}

			public bool Serialize(IBinarySerializer dst)
			{
				dst.Add(ref id);
				dst.Add(ref value);
				return true;
			}
		}
	}
}
