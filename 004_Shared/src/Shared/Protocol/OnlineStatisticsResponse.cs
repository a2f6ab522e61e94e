/*
 * Reports online statistics as two integer counts, Common then Battle, followed by a nested
 * MatchmakerHoarder structure. Serialize writes them in that fixed order, so both sides must list
 * the same fields in the same sequence.
 */
using Shared.BinarySerializer;
using Shared.Meta;
using static Shared.Meta.MatchmakerStatData;

namespace Shared.Protocol
{
    public class OnlineStatisticsResponse : IDataStruct
    {
        public int Common;
        public int Battle;
        public MatchmakerHoarder MatchMaker;

        public OnlineStatisticsResponse()
        {
        }

        public OnlineStatisticsResponse(int common, int battle, MatchmakerHoarder matchMaker)
        {
            Common = common;
            Battle = battle;
            this.MatchMaker = matchMaker;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Common);
            dst.Add(ref Battle);
            dst.Add<MatchmakerHoarder>(ref MatchMaker);

            return true;
        }
    }
}
