/*
 * Carries one account's id, name, level, avatar, account type and currencies for a merge.
 * Serialize adds them in that order with currencies last, and returns the result of the
 * currencies' own Serialize.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class PlayerDataForMerge : IDataStruct
    {
        public long playerId;
        public string name;
        public int level;
        public short avatarDescId;
        public Currencies currencies;
        public CommonData.AccountType accountType;

        public PlayerDataForMerge()
        {
            // Gives currencies an object from the start, because Serialize and ToString both call
            // into it.
            currencies = new Currencies();
        }

        public PlayerDataForMerge(long playerId, string name, int level, short avatarDescId, ICurrencies currencies, CommonData.AccountType accountType)
        {
            this.playerId = playerId;
            this.name = name;
            this.level = level;
            this.avatarDescId = avatarDescId;
            // Builds a new Currencies from the ICurrencies passed in.
            this.currencies = new Currencies(currencies);
            this.accountType = accountType;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref playerId);
            dst.Add(ref name);
            dst.Add(ref level);
            dst.Add(ref avatarDescId);
            // The enum travels as one byte. The byte is copied back after Add because Add takes it
            // by ref and may change it.
            byte accountType = (byte) this.accountType;
            dst.Add(ref accountType);
            this.accountType = (CommonData.AccountType) accountType;
            return currencies.Serialize(dst);
        }

        public override string ToString()
        {
            return string.Format("PlayerDataForMerge(playerID = {0} name = {1} level = {2} avatar = {3} uncom = {4} hard = {5})",
                playerId,
                name,
                level,
                avatarDescId,
                currencies.UncomValue,
                currencies.HardValue);
        }
    }
}
