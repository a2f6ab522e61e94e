/*
 * Names the artefact research to start by its description id, the only value in the stream.
 */
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Shared.Protocol.Artefacts
{
    public class StartArtefactResearchRequest : IDataStruct
    {
        public short DescId;

        public StartArtefactResearchRequest()
        {}

        public StartArtefactResearchRequest(short descId)
        {
            DescId = descId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescId);
            return true;
        }

        public bool Validate()
        {
            // Accepts ids from 1 upward; 0 is rejected.
            return DescId > 0;
        }
    }
}
