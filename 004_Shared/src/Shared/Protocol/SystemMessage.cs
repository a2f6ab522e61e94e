/*
 * Two messages sent to a player. OnlineStatus reports whether a player id is online. SystemMessage
 * carries a sender id, a message type and an optional nested IDataStruct payload. Each Serialize
 * both writes and reads in the order shown.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    /// <summary>
    /// Online status of user
    /// </summary>
    public class OnlineStatus : IDataStruct
    {
        public long playerId = 0;
        public bool online;

        public OnlineStatus()
        {
        }

        public OnlineStatus(long playerId, bool online)
        {
            this.playerId = playerId;
            this.online = online;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref playerId);
            dst.Add(ref online);
            return true;
        }
    }

    /// <summary>
    /// System message to be sent to player
    /// </summary>
    public class SystemMessage : IDataStruct
    {
        public long sender = 0;
        public Shared.Protocol.SystemMessageType type = SystemMessageType.None;
        public IDataStruct data = null;

        public SystemMessage()
        {
        }

        public SystemMessage(long sender, SystemMessageType type, IDataStruct data)
        {
            this.sender = sender;
            this.type = type;
            this.data = data;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref sender);
            // The type is sent as one byte and cast back after Add, so reading restores the enum;
            // data comes last and is null by default.
            byte temp = (byte)type;
            dst.Add(ref temp);
            type = (SystemMessageType)temp;
            dst.Add(ref data);
            return true;
        }
    }
}
