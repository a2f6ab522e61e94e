/*
 * One unlocked hero, identified by its id and serialized as a single short.
 */
using Shared.BinarySerializer;

namespace Shared.Meta.FeaturesDescriptions
{
	public sealed class HeroDesc : IDataStruct
	{
		public short HeroDescId;

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref HeroDescId);
			
			return true;
		}
	}
}
