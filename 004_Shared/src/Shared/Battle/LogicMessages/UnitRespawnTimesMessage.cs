/*
 * The server's table of when each dead unit respawns, sent whole whenever it changes.
 */
using Shared.BinarySerializer;
using Shared.CommonData;
using Shared.Pool;

namespace Shared.Battle.LogicMessages
{
    public sealed class UnitRespawnTimesMessage : LogicMessage
    {
        private UnitRespawnTimes mRespawnTimes = new UnitRespawnTimes();

        public UnitRespawnTimesMessage()
        {
        }

        /// <summary>
        /// Takes a copy of the table, so later changes to it are not sent with this message.
        /// </summary>
        public static UnitRespawnTimesMessage Construct(UnitRespawnTimes respawnTimes)
        {
            var msg = ObjectPool<UnitRespawnTimesMessage>.Allocate();
            msg.mRespawnTimes.UpdateFrom(respawnTimes);
            return msg;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            return mRespawnTimes.Serialize(saver);
        }

        public UnitRespawnTimes RespawnTimes { get { return mRespawnTimes; } }
    }
}
