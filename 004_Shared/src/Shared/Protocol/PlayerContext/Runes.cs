/*
 * Models runes for the player context. Rune is a single byte id, Runes and HeroRuneSets wrap
 * arrays through ArrayOf, and HeroRuneSet is a named, optionally default set of runes for one
 * hero. HeroRuneSet writes the hero id, set id, name and default flag before its nested Runes
 * list, so the set's header precedes its contents on the stream.
 */
using System.Text;
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class HeroRuneSet : IDataStruct
    {
        public short HeroId;
        public short Id;
        public string Name;
        public bool IsDefault;
        public Runes Runes;

        public HeroRuneSet()
        {
        }

        public HeroRuneSet(short heroId, short id, string name, bool isDefault, Runes runes)
        {
            HeroId = heroId;
            Id = id;
            Name = name;
            IsDefault = isDefault;
            // The Runes list is held by reference, not copied.
            this.Runes = runes;
        }

        public bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref HeroId);
            saver.Add(ref Id);
            saver.Add(ref Name);
            saver.Add(ref IsDefault);

            saver.Add<Runes>(ref this.Runes);
            return true;
        }

        public override string ToString()
        {
            // {4} uses the Runes text, which itself contains the "[Runes] [Array]..." dump.
            return string.Format("[HeroRuneSet] HID: {0}; ID: {1}; N: {2}; D: {3}; {4}", HeroId, Id, Name, IsDefault, Runes);
        }
    }

    public class HeroRuneSets : ArrayOf<HeroRuneSet>
    {
        public HeroRuneSets()
        {
        }

        public HeroRuneSets(HeroRuneSet[] items) : base(items)
        {
        }

        public override string ToString()
        {
            return string.Format("[HeroRuneSets] {0}", base.ToString());
        }
    }

    public class Rune : IDataStruct
    {
        public byte Id;

        public Rune()
        {
        }

        public Rune(byte id)
        {
            Id = id;
        }

        public bool Serialize(IBinarySerializer saver)
        {
            // A rune is one byte on the stream, so ids range from 0 to 255.
            saver.Add(ref Id);

            return true;
        }

        public override string ToString()
        {
            return string.Format("[Rune] ID: {0}", Id);
        }
    }

    public class Runes : ArrayOf<Rune>
    {
        public Runes()
        {
        }

        public Runes(Rune[] items)
            : base(items)
        {
        }

        public override string ToString()
        {
            return string.Format("[Runes] {0}", base.ToString());
        }
    }
}
