/*
 * Names the artefact research to cancel by its description id, which is the only field in the
 * stream.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.Artefacts
{
    public class CancelArtefactResearchRequest : IDataStruct
    {
        public short DescId;

        public CancelArtefactResearchRequest()
        { }

        public CancelArtefactResearchRequest(short descId)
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
            // Zero and negative ids fail, for example -1.
            return DescId > 0;
        }
    }
}
