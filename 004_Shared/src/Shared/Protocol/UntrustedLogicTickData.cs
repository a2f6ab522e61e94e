/*
 * Holds one logic tick's id, length and commands, which are serialized in that order.
 */
using Shared.Battle;
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Protocol
{
	public class UntrustedLogicTickData : IDataStruct
	{
		private ID<LogicTick> mTickId;
		private DeltaTime mLength;
		private IDataStruct[] mCommands;

		public UntrustedLogicTickData()
		{
		}

		/// <summary>
		/// The commands array is stored by reference; later changes made by the caller show through
		/// Commands.
		/// </summary>
		public void Init(ID<LogicTick> tickId, DeltaTime tickLength, IDataStruct[] commands)
		{
			mTickId = tickId;
			mLength = tickLength;
			mCommands = commands;
		}

		/// <summary>
		/// Empties the commands and zeroes the length, but keeps the tick id.
		/// </summary>
		public void Reset()
		{
			mCommands = new IDataStruct[0];
			mLength = DeltaTime.Zero;
		}

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref mTickId);
			saver.Add(ref mLength);
			saver.Add(ref mCommands);
			return true;
		}

		public ID<LogicTick> TickId { get { return mTickId; } }
		public IDataStruct[] Commands { get { return mCommands; } }
		public DeltaTime Length { get { return mLength; } }
	}
}
