/*
 * One player's outcome of a battle: who, with which hero, and how it ended.
 */
using Shared.BinarySerializer;

namespace Shared.Meta
{
	public class BattlePlayerResult : IDataStruct
	{
		public long PlayerId;
		public short HeroDescriptionId;
		public BattleResultType ResultType;

		public BattlePlayerResult()
		{
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref PlayerId);
			dst.Add(ref HeroDescriptionId);
			byte resultType = (byte)ResultType;
			dst.Add(ref resultType);
			ResultType = (BattleResultType)resultType;
			return true;
		}
	}
}
