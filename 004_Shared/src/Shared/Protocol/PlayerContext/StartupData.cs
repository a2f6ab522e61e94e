/*
 * Serializes a single array of shorts named RequiredHeroLevelsPerRuneLevel and nothing else.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class StartupData : IDataStruct
    {
        public short[] RequiredHeroLevelsPerRuneLevel;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref RequiredHeroLevelsPerRuneLevel);
            return true;
        }
    }
}
