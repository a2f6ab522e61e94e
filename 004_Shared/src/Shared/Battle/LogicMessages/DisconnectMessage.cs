/*
 * Logic message reporting a disconnect along with the winning team's id. Construct sets that id on
 * a pooled instance.
 */
using Shared.Pool;
using Shared.BinarySerializer;


namespace Shared.Battle.LogicMessages
{
    public class DisconnectMessage : LogicMessage
    {
        public static DisconnectMessage Construct(int winnerTeamId)
        {
            var result = ObjectPool<DisconnectMessage>.Allocate();
            result.mWinnerTeamId = winnerTeamId;
            return result;
        }


        private int mWinnerTeamId;
        public int WinnerTeamId
        {
            get { return mWinnerTeamId; }
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            // The winner id is the only field written; no base fields are written.
            saver.Add(ref mWinnerTeamId);
            return true;
        }
    }
}
