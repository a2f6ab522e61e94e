/*
 * Bundles a hero's active runes with its saved rune sets. Serialize writes HeroRunes before
 * HeroRuneSets, each as a nested structure, and ToString joins both texts.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class HeroRunesData : IDataStruct
    {
        public HeroActiveRunes HeroRunes;
        public HeroRuneSets HeroRuneSets;

        public HeroRunesData()
        {
        }
        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add<HeroActiveRunes>(ref HeroRunes);
            dst.Add<HeroRuneSets>(ref HeroRuneSets);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[HeroRunesData] {0}; {1}", HeroRunes, HeroRuneSets);
        }
    }
}
