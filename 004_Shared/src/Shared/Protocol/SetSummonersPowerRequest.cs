/*
 * Request to assign a power to a hero for a battle type; the type travels as one byte and is cast
 * back after reading.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    /// <summary>
    /// Сообщение об изменении летающей силы герою сразу для обоих BattleType.
    /// </summary>
    public class SetSummonersPowerRequest : IDataStruct
    {
        public BattleType battleType;
        public short heroDescriptionId;
        public short powerDescriptionId;

        public SetSummonersPowerRequest()
        {
        }

        public SetSummonersPowerRequest(BattleType battleType, short heroDescriptionId, short powerDescriptionId)
        {
            this.battleType = battleType;
            this.heroDescriptionId = heroDescriptionId;
            this.powerDescriptionId = powerDescriptionId;
        }

        public bool validate()
        {
            // IsDefined rejects byte values read from the network that match no BattleType member.
            // Hero id 0 is allowed, but the power id must be above zero.
            return System.Enum.IsDefined(typeof(BattleType), battleType) && heroDescriptionId >= 0 &&
                   powerDescriptionId > 0;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            byte type = (byte)battleType;
            dst.Add(ref type);
            battleType = (BattleType)type;
            dst.Add(ref heroDescriptionId);
            dst.Add(ref powerDescriptionId);
            return true;
        }
    }
}
