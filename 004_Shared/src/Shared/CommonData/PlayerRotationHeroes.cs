/*
 * The heroes a player may play this rotation without owning them, by hero id.
 */
using Shared.BinarySerializer;

namespace Shared.CommonData
{
	public class PlayerRotationHeroes : IDataStruct
	{
		public short[] HeroIds;

		public PlayerRotationHeroes()
		{
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref HeroIds);
			return true;
		}
	}
}
