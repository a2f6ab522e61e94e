/*
 * Sends one hero's skins as an ArrayOf<HeroSkin>, tagged with HeroId.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class HeroSkins : ArrayOf<HeroSkin>
    {
        public short HeroId;

        public HeroSkins()
        {
        }

        public HeroSkins(short heroId, HeroSkin[] skins)
            : base(skins)
        {
            HeroId = heroId;
        }

        /// <summary>
        /// The base list is written first and HeroId after it, so HeroId follows the items on the
        /// wire. A false from the base stops before HeroId.
        /// </summary>
        public override bool Serialize(IBinarySerializer dst)
        {
            if (!base.Serialize(dst))
                return false;

            dst.Add(ref HeroId);

            return true;
        }

        public override string ToString()
        {
            return string.Format("[HeroSkins] HID: {0}; {1}", HeroId, base.ToString());
        }
    }
}
