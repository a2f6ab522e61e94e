/*
 * Envelope between nodes made of a message type sent as one byte, followed by a nested IDataStruct
 * payload. Unlike MatchMakerMessage, it carries no sender node id.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class PrivateNodeMessage : IDataStruct
		{
				public PrivateNodeMessageType type;
				public IDataStruct data;


				public PrivateNodeMessage()
				{ }


				public PrivateNodeMessage(PrivateNodeMessageType type, IDataStruct data)
				{
						this.type = type;
						this.data = data;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						byte tmpByte = (byte)type;
						dst.Add(ref tmpByte);
						type = (PrivateNodeMessageType)tmpByte;
						dst.Add(ref data);
						return true;
				}
		}
}
