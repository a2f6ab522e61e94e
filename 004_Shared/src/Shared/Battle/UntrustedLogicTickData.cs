/*
 * Holds one logic tick's id, length and command list, which Init sets together. Serialize sends
 * them as protocol version, tick id, length and then commands.
 */
using Shared.BinarySerializer;
using System;

namespace Shared.Battle
{
    public class UntrustedLogicTickData : IDataStruct
    {
        private byte mProtocolVersion;
        private ID<LogicTick> mTickId;
        private DeltaTime mLength;
        private IDataStruct[] mCommands;

        public UntrustedLogicTickData()
        {}

        /// <summary>
        /// Serialize does not include this value, so it is never carried in the stream.
        /// </summary>
        public DateTime CreationTime { get; set; }

        public void Init(ID<LogicTick> tickId, DeltaTime tickLength, IDataStruct[] commands)
        {
            mTickId = tickId;
            mLength = tickLength;
            mCommands = commands;
        }

        /// <summary>
        /// Clears the commands to an empty array and the length to zero, but keeps the tick id and
        /// protocol version.
        /// </summary>
        public void Reset()
        {
            mCommands = new IDataStruct[0];
            mLength = DeltaTime.Zero;
        }

        public bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mProtocolVersion);
            saver.Add(ref mTickId);
            saver.Add(ref mLength);
            saver.Add(ref mCommands);
            return true;
        }

        public ID<LogicTick> TickId { get { return mTickId; } }
        public DeltaTime Length { get { return mLength; } }
        public IDataStruct[] Commands { get { return mCommands; } }
    }
}
