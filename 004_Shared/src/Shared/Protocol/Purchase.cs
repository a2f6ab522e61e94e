/*
 * Defines the purchase requests: a store product with a price id, an equipment level-up, and a
 * hero, rune or skin bought at a stated price. Each class writes its ids before any Currencies
 * price. Each Validate checks only the ids and, where there is a price, that IsNegative is false.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class PurchaseProductRequest : IDataStruct
    {
        public long productId;
        public long priceId;

        public PurchaseProductRequest()
        {

        }

        public PurchaseProductRequest(long productId, long priceId)
        {
            this.productId = productId;
            this.priceId = priceId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref productId);
            dst.Add(ref priceId);
            return true;
        }

        public bool Validate()
        {
            // Only productId is checked; priceId may be zero or negative.
            return productId > 0;
        }
    }

    public class PurchaseEquipmentLevelUpRequest : IDataStruct
    {
        public short HeroId;

        public byte ItemId;

        public PurchaseEquipmentLevelUpRequest()
        {
        }

        public PurchaseEquipmentLevelUpRequest(short heroId, byte itemId)
        {
            HeroId = heroId;
            ItemId = itemId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref HeroId);
            dst.Add(ref ItemId);

            return true;
        }

        public bool Validate()
        {
            // A HeroId of 0 or below is rejected.
            return HeroId > 0 && ItemId >= 0;
        }
    }

    public class PurchaseHeroRequest : IDataStruct
    {
        public short HeroId;
        public Currencies Price;

        public PurchaseHeroRequest()
        {
        }

        public PurchaseHeroRequest(short heroId, Currencies price)
        {
            HeroId = heroId;
            Price = price;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref HeroId);
            // Price is nested after HeroId, and the reader meets them in that order.
            dst.Add<Currencies>(ref Price);

            return true;
        }

        public bool Validate()
        {
            // A HeroId of 0 fails here, unlike GetHeroRunesRequest, which accepts 0.
            return HeroId > 0 && !Price.IsNegative();
        }
    }

    public class PurchaseRuneRequest : IDataStruct
    {
        public short HeroId;
        public byte RuneId;
        public Currencies Price;

        public PurchaseRuneRequest()
        {
        }

        public PurchaseRuneRequest(short heroId, byte runeId, Currencies price)
        {
            HeroId = heroId;
            RuneId = runeId;
            Price = price;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref HeroId);
            dst.Add(ref RuneId);
            dst.Add<Currencies>(ref Price);

            return true;
        }

        public bool Validate()
        {
            // The same rule as PurchaseHeroRequest applies, with the rune id written as one byte
            // between HeroId and Price.
            return HeroId > 0 && RuneId >= 0 && !Price.IsNegative();
        }
    }

    public class PurchaseSkinRequest : IDataStruct
    {
        public short HeroId;
        public short SkinId;
        public Currencies Price;

        public PurchaseSkinRequest()
        {
        }

        public PurchaseSkinRequest(short heroId, short skinId, Currencies price)
        {
            HeroId = heroId;
            SkinId = skinId;
            Price = price;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref HeroId);
            dst.Add(ref SkinId);
            dst.Add<Currencies>(ref Price);

            return true;
        }

        public bool Validate()
        {
            // Skins also need a positive id, so a SkinId of 0 is rejected along with a HeroId of
            // 0.
            return HeroId > 0 && SkinId > 0 && !Price.IsNegative();
        }
    }
}
