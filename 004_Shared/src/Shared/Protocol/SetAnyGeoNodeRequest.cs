/*
 * Sends a list of geo node bytes, the only value in the stream.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class SetAnyGeoNodeRequest : IDataStruct
    {
        public byte[] geoNodes;

        public SetAnyGeoNodeRequest()
        {
        }

        public SetAnyGeoNodeRequest(byte[] geoNodes)
        {
            this.geoNodes = geoNodes;
        }

        public bool validate(int maxCount)
        {
            // Fails on null, on an empty list, or on more than maxCount nodes. With maxCount 3,
            // four nodes fail.
            return !(geoNodes == null || geoNodes.Length <= 0 || geoNodes.Length > maxCount);
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref geoNodes);
            return true;
        }
    }
}
