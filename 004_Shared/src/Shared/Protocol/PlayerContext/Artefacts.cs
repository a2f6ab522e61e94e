/*
 * Defines the artefact inventory message. Artefacts is an ArrayOf<Artefact> whose base handles the
 * list, and each Artefact serializes its description id, count, level and recent-games use count
 * in that order.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class Artefacts : ArrayOf<Artefact>
    {
        public Artefacts()
        {
        }

        public Artefacts(Artefact[] achievements)
            : base(achievements)
        {
        }

        public override string ToString()
        {
            return string.Format("[Artefacts] {0}", base.ToString());
        }
    }

    public class Artefact : IDataStruct
    {
        public short DescriptionId;
        public int Count;
        public byte Level;
        public short LastGamesUseCount;
        public Artefact()
        {
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescriptionId);
            dst.Add(ref Count);
            dst.Add(ref Level);
            dst.Add(ref LastGamesUseCount);
            return true;
        }

        public override string ToString()
        {
            // LastGamesUseCount is left out of the text form, although it is serialized.
            return string.Format("[Artefact] DescId = '{0}'; Count = '{1}', Level = {2}", DescriptionId, Count, Level);
        }
    }
}
