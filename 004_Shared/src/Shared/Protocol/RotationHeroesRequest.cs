/*
 * Carries a single int Time, the only value Serialize adds to the stream.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class RotationHeroesRequest : IDataStruct
    {
        public int Time;
        public RotationHeroesRequest()
        {
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Time);
            return true;
        }
    }
}
