/*
 * Sends one promo code string. Validate rejects null or empty codes but does not trim, so a code
 * made of spaces passes.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PromoCodes
{
    public class ActivatePromoCodeRequest : IDataStruct
    {
        public string Code;

        public ActivatePromoCodeRequest()
        {
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Code);
            return true;
        }

        public bool Validate()
        {
            return !string.IsNullOrEmpty(Code);
        }
    }
}
