/*
 * A rune set that also serves as active runes, with its id, runes, count, a byte array form and an
 * update from protocol data.
 */
using System.Collections.Generic;
using Shared.Battle;
using Shared.Protocol;

namespace Client.CoreLoop
{
    public interface IHeroRuneSetData : IActiveRunes
    {
        short RuneSetID { get; }
        IEnumerable<short> Runes { get; }
        int RuneCount { get; }

        byte[] ToByteArray();
        bool Update(Shared.Protocol.PlayerContext.HeroRuneSet runeSetData);
    }
}
