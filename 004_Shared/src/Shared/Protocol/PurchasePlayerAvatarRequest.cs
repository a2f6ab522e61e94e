/*
 * Buys a player avatar at a given price, with an IsForced flag serialized after the price.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PurchasePlayerAvatarRequest : IDataStruct
    {
        public short AvatarId;
        public Shared.Meta.Currencies Price;
        public bool IsForced;

        /// <summary>
        /// IsForced defaults to true. The other constructor chains here and then overwrites it with
        /// its argument, which itself defaults to true.
        /// </summary>
        public PurchasePlayerAvatarRequest()
        {
            IsForced = true;
        }

        public PurchasePlayerAvatarRequest(short avatarId, Shared.Meta.Currencies price, bool isForced = true) : this()
        {
            AvatarId = avatarId;
            Price = price;
            IsForced = isForced;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref AvatarId);
            dst.Add(ref Price);
            dst.Add(ref IsForced);
            return true;
        }

        /// <summary>
        /// Needs a positive AvatarId and a Price that IsNegative does not flag; IsForced plays no
        /// part.
        /// </summary>
        public bool Validate()
        {
            return AvatarId > 0 && !Price.IsNegative();
        }
    }
}
