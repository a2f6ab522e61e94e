/*
 * Names a quest SlotType, sent as one byte.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.Quests
{
    public class GetSlotsInfoRequest : IDataStruct
    {
        public Shared.Meta.Quests.SlotType SlotType;

        public GetSlotsInfoRequest()
        {}

        public bool Serialize(IBinarySerializer dst)
        {
            // The byte copy is cast back to SlotType only when reading; writing leaves the field
            // untouched.
            var refTmp = (byte)SlotType;
            dst.Add(ref refTmp);
            if (dst.isReader())
                SlotType = (Shared.Meta.Quests.SlotType)refTmp;
            return true;
        }
    }
}
