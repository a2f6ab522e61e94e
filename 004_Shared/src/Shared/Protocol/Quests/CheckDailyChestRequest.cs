/*
 * Sends only an IsForced flag, which the constructor sets to true before any read replaces it.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.Quests
{
    public class CheckDailyChestRequest : IDataStruct
    {
        public bool IsForced;

        public CheckDailyChestRequest()
        {
            IsForced = true;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref IsForced);
            return true;
        }
    }
}
