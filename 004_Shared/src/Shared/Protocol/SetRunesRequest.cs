/*
 * Request to choose a rune set; validate accepts only 0, 1, 2 or EMPTY_RUNESET (255), so values
 * such as 3 or -1 fail.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class SetRunesRequest : IDataStruct
    {
        public const byte EMPTY_RUNESET = 255;
        public short runeSetId;

        public SetRunesRequest()
        {

        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref runeSetId);
            return true;
        }

        public bool validate()
        {
            return (runeSetId == EMPTY_RUNESET || (runeSetId >= 0 && runeSetId < 3));
        }
    }
}
