/*
 * Request to choose a hero by id; validate accepts only ids above zero, so 0 and negative ids are
 * rejected.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class SetHeroRequest : IDataStruct
    {
        public short heroId;

        public SetHeroRequest()
        {

        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref heroId);
            return true;
        }

        public bool validate()
        {
            return heroId > 0;
        }
    }
}
