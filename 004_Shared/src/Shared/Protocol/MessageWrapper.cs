/*
 * Pairs a message type code with its payload for the binary serializer. The code is stored as an
 * Int32, and the messageType and Type properties convert it to and from MessageType.
 */
using System;
using Shared.BinarySerializer;
using Shared.Battle;

namespace Shared.Protocol
{
	public class MessageWrapper : IDataStruct
	{
		private Int32 _messageType = 0;

		public IDataStruct messageData;

		public MessageWrapper()
		{
		}

		public MessageWrapper(MessageType type, IDataStruct data)
		{
			_messageType = (Int32)type;
			messageData = data;
		}

		public MessageType  messageType
		{
			set
			{
				_messageType = (Int32)value;
			}
			get
			{
				return (MessageType)_messageType;
			}
		}

		public MessageType Type
		{
			get { return messageType; }
		}

		public IDataStruct Data
		{
			get { return messageData; }
		}

		public bool Serialize(IBinarySerializer saver)
		{
			// The type code precedes the payload, and reading relies on the same order.
			saver.Add(ref _messageType);
			saver.Add(ref messageData);
			return true;
		}
	}
}
