/*
 * Holds the rune requests: fetching one hero's runes, and updating a named rune set whose rune ids
 * travel as raw bytes instead of Rune records.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class GetHeroRunesRequest : IDataStruct
    {
        public short heroId;

        public GetHeroRunesRequest()
        {
        }

        public GetHeroRunesRequest(short heroId)
        {
            this.heroId = heroId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref heroId);
            return true;
        }

        public bool Validate()
        {
            // A hero id of 0 is accepted here, while the purchase requests require at least 1.
            return heroId >= 0;
        }
    }

    public class UpdateRuneSetRequest : IDataStruct
    {
        public short heroId;
        public short runeSetId;
        public string name;
        public byte[] runes;
        public bool isDefault;

        public UpdateRuneSetRequest()
        {
        }

        public UpdateRuneSetRequest(short heroId, short runeSetId, string name, byte[] runes, bool isDefault)
        {
            this.heroId = heroId;
            this.runeSetId = runeSetId;
            this.name = name;
            this.runes = runes;
            this.isDefault = isDefault;
        }

        public bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref heroId);
            saver.Add(ref runeSetId);
            saver.Add(ref name);
            saver.Add(ref runes);
            saver.Add(ref isDefault);
            return true;
        }

        public bool validate()
        {
            // Only the sign of the ids and the name are checked, and the name is not trimmed, so a
            // name of spaces passes. The runes array may be null, empty or any length.
            return heroId >= 0 && runeSetId >= 0 && !string.IsNullOrEmpty(name);
        }
    }
}
