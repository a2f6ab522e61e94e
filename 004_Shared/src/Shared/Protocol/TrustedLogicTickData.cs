using System;
using Shared.Battle;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	/// <summary>
	/// One logic tick of the battle server (MessageType.ServerLogicTick): the server's time at the
	/// end of the tick, its messages in the order the server applied them, and when the server
	/// serialized it (UTC, sent as DateTime ticks, stamped by the writer). ReceiveTime is the
	/// client's stamp of its arrival and does not travel.
	/// </summary>
	public class TrustedLogicTickData : IDataStruct
	{
		public ILogicMessage[] messages;

		private Time mServerTime;
		private DateTime mSerializingTime;

		public TrustedLogicTickData()
		{
		}

		public TrustedLogicTickData(ILogicMessage[] messages)
		{
			this.messages = messages;
		}

		public TrustedLogicTickData(Time serverTime, ILogicMessage[] messages)
		{
			mServerTime = serverTime;
			this.messages = messages;
		}

		public ILogicMessage[] Messages { get { return messages; } }

		public Time ServerTime
		{
			get { return mServerTime; }
			set { mServerTime = value; }
		}

		public DateTime SerializingTime { get { return mSerializingTime; } }

		public DateTime ReceiveTime { get; set; }

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref mServerTime);
			if (!saver.isReader())
				mSerializingTime = HighResDateTime.UtcNow;
			long serializingTicks = mSerializingTime.Ticks;
			saver.Add(ref serializingTicks);
			mSerializingTime = new DateTime(serializingTicks, DateTimeKind.Utc);
			saver.Add(ref messages);
			return true;
		}
	}
}
