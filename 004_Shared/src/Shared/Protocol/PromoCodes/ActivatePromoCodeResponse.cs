/*
 * Returns an array of ItemMall Item records for a promo code activation, serialized with one Add
 * call.
 */
using Shared.BinarySerializer;
using static Shared.Meta.ItemMall;

namespace Shared.Protocol.PromoCodes
{
    public class ActivatePromoCodeResponse : IDataStruct
    {
        public Item[] Items;

        public ActivatePromoCodeResponse()
        {
        }

        public ActivatePromoCodeResponse(Item[] items)
        {
            Items = items;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add<Item>(ref Items);
            return true;
        }
    }
}
