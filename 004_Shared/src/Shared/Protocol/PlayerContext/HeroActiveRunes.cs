/*
 * Associates a list of runes with one hero: the HeroId short goes onto the stream first, followed
 * by the inherited Runes array.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class HeroActiveRunes : Runes
    {
        public short HeroId;

        public HeroActiveRunes()
        {
        }

        public HeroActiveRunes(short heroId, Rune[] items)
            : base(items)
        {
            HeroId = heroId;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref HeroId);
            // The base Serialize adds the inherited Items array after HeroId.
            base.Serialize(saver);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[HeroActiveRunes] HID: {0}; {1}", HeroId, base.ToString());
        }
    }
}
