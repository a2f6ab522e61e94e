/*
 * One unlocked skin of a given hero, serialized as the hero id followed by the skin id.
 */
using Shared.BinarySerializer;

namespace Shared.Meta.FeaturesDescriptions
{
	public sealed class SkinDesc: IDataStruct
	{
		public short HeroDescId;
		public short SkinDescId;

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref HeroDescId);
			dst.Add(ref SkinDescId);
			
			return true;
		}
	}
}
