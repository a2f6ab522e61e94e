/*
 * The server's answer to a client's logic tick: which client tick it took in, the server's logic
 * time and battle time then, and the real (UTC) times at which it saw the client tick and sent
 * this answer, from which the client measures its lag. The real times travel as DateTime ticks.
 */
using System;
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.LogicMessages
{
    public sealed class SyncTimeMessage : LogicMessage
    {
        private ID<LogicTick> mClientTickId = ID<LogicTick>.Invalid;
        private Time mServerLogicTime;
        private Time mTime;
        private DateTime mClientTickAckTime;
        private DateTime mServerRealTime;

        public SyncTimeMessage()
        {
        }

        public static SyncTimeMessage Construct(ID<LogicTick> clientTickId, Time serverLogicTime, Time time, DateTime clientTickAckTime, DateTime serverRealTime)
        {
            var msg = ObjectPool<SyncTimeMessage>.Allocate();
            msg.mClientTickId = clientTickId;
            msg.mServerLogicTime = serverLogicTime;
            msg.mTime = time;
            msg.mClientTickAckTime = clientTickAckTime;
            msg.mServerRealTime = serverRealTime;
            return msg;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mClientTickId);
            saver.Add(ref mServerLogicTime);
            saver.Add(ref mTime);

            long ackTicks = mClientTickAckTime.Ticks;
            long replyTicks = mServerRealTime.Ticks;
            saver.Add(ref ackTicks);
            saver.Add(ref replyTicks);
            mClientTickAckTime = new DateTime(ackTicks, DateTimeKind.Utc);
            mServerRealTime = new DateTime(replyTicks, DateTimeKind.Utc);
            return true;
        }

        /// <summary>
        /// Invalid when the answer is to no client tick.
        /// </summary>
        public ID<LogicTick> ClientTickId { get { return mClientTickId; } }

        /// <summary>
        /// Start of the server's logic tick that took the client tick in.
        /// </summary>
        public Time ServerLogicTime { get { return mServerLogicTime; } }

        /// <summary>
        /// The server's battle time when it answered.
        /// </summary>
        public Time Time { get { return mTime; } }

        public DateTime ClientTickAckTime { get { return mClientTickAckTime; } }

        public DateTime ServerRealTime { get { return mServerRealTime; } }
    }
}
