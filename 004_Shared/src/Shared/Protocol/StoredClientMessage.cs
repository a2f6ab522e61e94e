/*
 * Pairs a player id with a message kept as an opaque byte array, serialized as the long id
 * followed by the bytes. Nothing here inspects the bytes.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class StoredClientMessage : IDataStruct
    {
        public long playerId;
        public byte[] message;

        public StoredClientMessage()
        {
        }

        public StoredClientMessage(long playerId, byte[] message)
        {
            this.playerId = playerId;
            this.message = message;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref playerId);
            dst.Add(ref message);
            return true;
        }
    }
}
