/*
 * A single player's matchmaking join request, plus a helper that picks a basket from battle
 * history. Serialize writes the player id, the location byte, matchNow, the basket byte and the
 * node; enterTime and waitTimeExpiry are left out.
 */
using Shared.BinarySerializer;
using Shared.Battle;

namespace Shared.Protocol
{
    public class JoinRequest : IDataStruct
    {
        public long       playerId;
        public BattleScriptType locationId;
        public bool       matchNow;
        public MatchMakerBasketType basket;
        public long       node;
        public int        enterTime;
        public int        waitTimeExpiry;


        public JoinRequest()
        {
        }


        public JoinRequest(long playerId, BattleScriptType locationId, bool matchNow, MatchMakerBasketType basket, long node)
        {
            this.playerId = playerId;
            this.locationId = locationId;
            this.matchNow = matchNow;
            this.basket = basket;
            this.node = node;
        }


        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref playerId);
            byte tmpByte = (byte)locationId;
            dst.Add(ref tmpByte);
            locationId = (BattleScriptType)tmpByte;
            dst.Add(ref matchNow);
            tmpByte = (byte)basket;
            dst.Add(ref tmpByte);
            basket = (MatchMakerBasketType)tmpByte;
            dst.Add(ref node);
            return true;
        }


        /// <summary>
        /// Zero battles gives FirstBattle, more than beginnersMaxBattles gives Common, and anything
        /// else gives Beginner. With a limit of 10, counts 0, 10 and 11 give FirstBattle, Beginner
        /// and Common, and a negative count gives Beginner.
        /// </summary>
        public static MatchMakerBasketType getBasketType(int battlesCount, int beginnersMaxBattles)
        {
            return (battlesCount == 0) ?
                    MatchMakerBasketType.FirstBattle :
                    (battlesCount > beginnersMaxBattles) ? MatchMakerBasketType.Common : MatchMakerBasketType.Beginner;
        }
    }
}
