/*
 * Reports the player ReceiverPlayerId for Reason in battle BattleId.
 */
using Shared.BinarySerializer;
using Shared.Meta;
using Shared.Meta.Karma;

namespace Shared.Protocol
{
    public class SendReportRequest : IDataStruct
    {
        public ReportReason Reason;
        public IDLong<Shared.Meta.Common.IPlayer> ReceiverPlayerId;
        public long BattleId;

        public SendReportRequest()
        {
        }

        public SendReportRequest(ReportReason reason, IDLong<Shared.Meta.Common.IPlayer> receiverPlayerId, long battleId)
        {
            Reason = reason;
            ReceiverPlayerId = receiverPlayerId;
            BattleId = battleId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            // The enum passes through a byte copy because ref cannot take the field as a byte; the
            // copy is written back, so a serializer that fills the ref sets Reason.
            var reason = (byte)Reason;
            dst.Add(ref reason);
            Reason = (ReportReason)reason;
            // The order reason, player, battle is the layout on the wire; both sides must keep it.
            dst.AddIDLong(ref ReceiverPlayerId);
            dst.Add(ref BattleId);
            return true;
        }
    }
}
