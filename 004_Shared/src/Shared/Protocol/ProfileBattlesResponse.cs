/*
 * Lists a player's battles. ProfileBattlesResponse sends an array of ProfileBattle, and each entry
 * serializes its BattlePlayerResult, battle id, start time and duration, in that order.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class ProfileBattle : IDataStruct
    {
        public BattlePlayerResult Result;
        public long BattleId;
        public int StartTime;
        public int Duration;

        public ProfileBattle()
        { }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Result);
            dst.Add(ref BattleId);
            dst.Add(ref StartTime);
            dst.Add(ref Duration);
            return true;
        }
    }

    public class ProfileBattlesResponse : IDataStruct
    {
        public ProfileBattle[] Battles;

        public ProfileBattlesResponse()
        {}

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Battles);
            return true;
        }
    }
}
