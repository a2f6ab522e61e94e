/*
 * Asks to complete an artefact research at once, naming the research by DescId and carrying the
 * price.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class PurchaseArtefactResearchInstantCompleteRequest : IDataStruct
    {
        public short DescId;
        public Currencies Price;

        public PurchaseArtefactResearchInstantCompleteRequest() { }

        /// <summary>
        /// Chains to the empty default constructor, then sets both fields.
        /// </summary>
        public PurchaseArtefactResearchInstantCompleteRequest(short descId, Currencies price) : this()
        {
            DescId = descId;
            Price = price;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescId);
            dst.Add(ref Price);
            return true;
        }

        /// <summary>
        /// Passes only when DescId is positive and Price.IsNegative returns false. A DescId of 0
        /// fails.
        /// </summary>
        public bool Validate()
        {
            return DescId > 0 && !Price.IsNegative();
        }
    }
}
