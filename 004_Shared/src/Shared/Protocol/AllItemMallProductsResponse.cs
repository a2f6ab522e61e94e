/*
 * Carries the item mall catalogue in two forms, AllProducts then StructuredProducts, each written
 * as a nested structure in that order by Serialize.
 */
using Shared.BinarySerializer;
using static Shared.Meta.ItemMall;

namespace Shared.Protocol
{
    public class AllItemMallProductsResponse : IDataStruct
    {
        public AllProducts AllProducts;
        public StructuredProducts StructuredProducts;

        public AllItemMallProductsResponse()
        {

        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref AllProducts);
            dst.Add(ref StructuredProducts);
            return true;
        }
    }
}
