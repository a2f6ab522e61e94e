using System.Collections.Generic;

namespace Shared.Meta
{
    // Common API operating over player's data.
    // These classes/interfaces should not be bound with DataCenter, XmlClasses, DB etc.
    // All its implementors do not work with Runes itself, but provide other methods over data.
    public class Common
    {
        // Generic interface of IPlayer.
        public interface IPlayer
        {
            string PlayerName { get; }
            IEnumerable<IPlayerHero> Heroes { get; }
        }

        // Generic interface of Hero with rune sets and active (selected) runes.
        public interface IPlayerHero
        {
            short DescriptionId { get; }
            short RunesLevel { get; }

            IEnumerable<IRune> ActiveRunes { get; }
            IEnumerable<IRuneSet> RuneSets { get; }
        }

        // Generic interface of Rune.
        public interface IRune
        {
            byte Id { get; }
        }

        // Generic interface of RuneSet.
        // RuneSet contains only runes that player unlocked.
        public interface IRuneSet
        {
            short Id { get; }
            string Name { get; }
            bool IsDefault { get; }

            IEnumerable<IRune> Runes { get; }
        }
    }
}
