/*
 * Names an artefact research to collect by its description id, followed in the stream by IsForced.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.Artefacts
{
    public class CollectArtefactResearchRequest : IDataStruct
    {
        public short DescId;
        public bool IsForced;

        /// <summary>
        /// Unlike the other constructor, this one leaves IsForced false.
        /// </summary>
        public CollectArtefactResearchRequest()
        {}

        public CollectArtefactResearchRequest(short descId, bool isForced = true)
        {
            DescId = descId;
            IsForced = isForced;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescId);
            dst.Add(ref IsForced);
            return true;
        }

        public bool Validate()
        {
            // Only DescId is checked; IsForced may take either value.
            return DescId > 0;
        }
    }
}
