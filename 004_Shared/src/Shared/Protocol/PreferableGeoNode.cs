/*
 * Holds two geo node bytes: the automatic one and the one chosen by the player. They are added to
 * the stream with automatic first.
 */
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Shared.Protocol
{
    public class PreferableGeoNode : IDataStruct
    {
        public byte automatic;
        public byte chosen;

        public PreferableGeoNode()
        {}

        public PreferableGeoNode(byte automatic, byte chosen)
        {
            this.automatic = automatic;
            this.chosen    = chosen;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref automatic);
            dst.Add(ref chosen);
            return true;
        }
    }
}
