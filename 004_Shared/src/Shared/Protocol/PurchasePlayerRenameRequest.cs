/*
 * Renames the player, carrying the new name and the price to pay.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PurchasePlayerRenameRequest : IDataStruct
    {
        public string NewName;
        public Shared.Meta.Currencies Price;

        public PurchasePlayerRenameRequest()
        {}

        public PurchasePlayerRenameRequest(string newName, Shared.Meta.Currencies price)
        {
            NewName = newName;
            Price = price;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref NewName);
            dst.Add(ref Price);
            return true;
        }

        /// <summary>
        /// Only NewName is checked, for null or empty. Price is not examined here.
        /// </summary>
        public bool Validate()
        {
            return !string.IsNullOrEmpty(NewName);
        }
    }
}
