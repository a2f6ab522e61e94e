/*
 * Envelope for matchmaker traffic: a message type sent as one byte, a nested payload of any
 * IDataStruct and the sending node id, serialized in that order.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class MatchMakerMessage : IDataStruct
		{
				public MatchMakerMessageType type;
				public IDataStruct data;
				public long senderNodeId;


				public MatchMakerMessage()
				{ }


				public MatchMakerMessage(MatchMakerMessageType type, IDataStruct data, long senderNodeId)
				{
						this.type = type;
						this.data = data;
						this.senderNodeId = senderNodeId;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						byte tmpByte = (byte)type;
						dst.Add(ref tmpByte);
						type = (MatchMakerMessageType)tmpByte;
						dst.Add(ref data);
						dst.Add(ref senderNodeId);
						return true;
				}
		}
}
