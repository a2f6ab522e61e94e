/*
 * The outcome of a battle: its type, when it started and how long it lasted (milliseconds), and
 * each player's result. The start time travels as Unix time in milliseconds.
 */
using System;
using Shared.BinarySerializer;

namespace Shared.Meta
{
	public class BattleResult : IDataStruct
	{
		public BattleType BattleType;
		public long Duration;
		public DateTime StartTime;
		public BattlePlayerResult[] PlayerResults;

		public BattleResult()
		{
		}

		public virtual bool Serialize(IBinarySerializer dst)
		{
			byte type = (byte)BattleType;
			dst.Add(ref type);
			BattleType = (BattleType)type;
			dst.Add(ref Duration);
			long startTime = (long)(StartTime - UnixTime.UnixTimeToDateTime(0)).TotalMilliseconds;
			dst.Add(ref startTime);
			StartTime = UnixTime.UnixTimeToDateTimeMs(startTime);
			dst.Add(ref PlayerResults);
			return true;
		}
	}
}
