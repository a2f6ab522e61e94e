/*
 * Extends LevelData with a second, nested LevelData kept in OldLevelData.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class LevelDataWithOld : LevelData
    {
        public LevelData OldLevelData;

        public LevelDataWithOld()
        {
        }

        public LevelDataWithOld(short level, int experience, int experienceStartLevel, int experienceEndLevel) : base(level, experience, experienceStartLevel, experienceEndLevel)
        {
        }

        /// <summary>
        /// The inherited level fields come first, then OldLevelData as a nested value. A failed
        /// base step returns false and skips the nested one.
        /// </summary>
        public override bool Serialize(IBinarySerializer dst)
        {
            if (!base.Serialize(dst))
                return false;
            dst.Add(ref OldLevelData);
            return true;
        }
    }
}
