/*
 * A shop offer record: id, expiry as an int, banner, in-app product id and item mall product. All
 * five are serialized in the fixed order below.
 */
using Shared.BinarySerializer;
using static Shared.Meta.ItemMall;

namespace Shared.Meta.Offers
{
	public class Offer : IDataStruct
	{
		public long OfferId;
		public int ExpireDate;
		public string Banner;
		public string InAppProductId;
		public Product Product;
		
		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref OfferId);
			dst.Add(ref ExpireDate);
			dst.Add(ref Banner);
			dst.Add(ref InAppProductId);
			dst.Add(ref Product);
			
			return true;
		}
	}
}
