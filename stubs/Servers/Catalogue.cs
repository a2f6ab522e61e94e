/*
 * Stand-in game servers: the shop catalogue and the starting balance, read from a data file in the
 * project's storage XML form (CStorageSerializer/StorageFolder; Data/products.xml is the one
 * shipped). Each product grants one item of kind Hero, Rune, RuneSet or InventoryItem (Count of the
 * inventory item, 1 when not given: the item mall's resource packs), with the item parameters
 * ItemMall's descriptions name (HeroID, RuneID, ItemID), and has one or more prices (ItemMall.Price:
 * an id and hard/soft/uncom/rare amounts). Layout:
 *
 *   <folder>
 *     <folder name="StartBalance"> <int name="Hard">..</int> <int name="Soft">..</int> (Uncom, Rare) </folder>
 *     <folder name="Products">
 *       <folder name="any label">
 *         <int name="Id">101</int> <str name="Type">Hero</str>
 *         <str name="Name">..</str> <str name="Description">..</str> <str name="Icon">..</str>
 *         <folder name="Params"> <int name="HeroID">1</int> </folder>   (an InventoryItem: ItemID, and <int name="Count">)
 *         <folder name="Prices"> <folder name="any label"> <int name="Id">1</int> <int name="Soft">500</int> </folder> </folder>
 *       </folder>
 *     </folder>
 *     <folder name="Artefacts"> (the black market's and the artefacts' prices)
 *       <folder name="Reroll"> (currencies) </folder> <float name="RerollMultiplier">..</float>
 *       <float name="SlotPurchaseMultiplier">..</float> <int name="SlotMaxCount">..</int>
 *       <folder name="Shards"> <folder name="any label"> <int name="ItemId">..</int> (currencies) </folder> </folder>
 *       <folder name="Upgrades"> <folder name="any label"> <int name="Level">..</int> <str name="Type">Battle</str>
 *         <str name="Rarity">Common</str> (currencies) </folder> </folder>
 *     </folder>
 *     <folder name="SpecialOffers">   (optional: the special offers each new player is made)
 *       <folder name="any label">
 *         <int name="Id">1</int> <str name="InAppProductId">..</str> <int name="ProductId">103</int>
 *         <int name="Hours">72</int>   (how long it lasts from the account's making)
 *         <str name="Banner">special_offer.png</str>   (optional: its banner, a file the auth server serves)
 *       </folder>
 *     </folder>
 *   </folder>
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Shared.Meta;

namespace Servers
{
    public sealed class Catalogue
    {
        private readonly Dictionary<long, ItemMall.Product> mById = new Dictionary<long, ItemMall.Product>();

        private Catalogue(Currencies startBalance, ItemMall.Product[] products, SpecialOfferTemplate[] specialOffers)
        {
            StartBalance = startBalance;
            Products = products;
            SpecialOffers = specialOffers;
            foreach (var product in products)
            {
                mById.Add(product.Id, product);
            }
        }

        public Currencies StartBalance { get; private set; }

        public ItemMall.ArtefactShard[] ArtefactShards { get; private set; }

        public ItemMall.ArtefactMarketReroll ArtefactMarketReroll { get; private set; }

        public ItemMall.ArtefactUpgrade[] ArtefactUpgrades { get; private set; }

        /// <summary>The black market's restart multiplier (of the reroll price) and slot purchase multiplier (of a shard's price).</summary>
        public float RerollMultiplier { get; private set; }

        public float SlotPurchaseMultiplier { get; private set; }

        /// <summary>The shards a market slot sells.</summary>
        public int SlotMaxCount { get; private set; }

        public ItemMall.Product[] Products { get; private set; }

        private static readonly Dictionary<long, int> sCounts = new Dictionary<long, int>();

        /// <summary>How many of its inventory item an InventoryItem product grants.</summary>
        public int CountOf(ItemMall.Product product)
        {
            int count;
            return sCounts.TryGetValue(product.Id, out count) ? count : 1;
        }

        /// <summary>A special offer each new player is made: its product from the catalogue, sold by the store as InAppProductId.</summary>
        public sealed class SpecialOfferTemplate
        {
            public long Id;
            public string InAppProductId;
            public ItemMall.Product Product;
            public int Hours;
            public string Banner;
        }

        public SpecialOfferTemplate[] SpecialOffers { get; private set; }

        public ItemMall.Product Find(long productId)
        {
            ItemMall.Product product;
            return mById.TryGetValue(productId, out product) ? product : null;
        }

        /// <summary>The catalogue grouped by kind, as AllItemMallProductsResponse carries it: the heroes and the inventory items with their prices.</summary>
        public ItemMall.StructuredProducts Structured()
        {
            return new ItemMall.StructuredProducts
            {
                Heroes = Products
                    .Where(p => p.Item.ItemType == ItemMall.Item.Type.Hero)
                    .Select(p => new ItemMall.Hero(p.Item.ParamAs<short>(ItemMall.HeroItemDescription.HERO_ID), new ItemMall.Skin[0],
                        p.Prices.Select(price => new Currencies(price)).ToArray(), p.Id))
                    .ToArray(),
                RuneLevels = new ItemMall.RuneLevel[0],
                EquipmentLevelUps = new ItemMall.EquipmentLevelUp[0],
                InventoryItems = Products
                    .Where(p => p.Item.ItemType == ItemMall.Item.Type.InventoryItem)
                    .Select(p => new ItemMall.InventoryItem(p.Item.ParamAs<short>(ItemMall.InventoryItemItemDescription.ITEM_ID),
                        p.Prices.Select(price => new Currencies(price)).ToArray(), p.Id))
                    .ToArray(),
                ArtefactShards = ArtefactShards,
                ArtefactMarketReroll = ArtefactMarketReroll,
                ArtefactUpgrades = ArtefactUpgrades,
            };
        }

        public static string DefaultFile
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data", "products.xml"); }
        }

        /// <summary>Throws InvalidDataException when the file is missing or malformed.</summary>
        public static Catalogue Load(string file)
        {
            file = file ?? DefaultFile;
            var root = new StorageFolder();
            if (!CStorageSerializer.loadFromFile(file, root, false, true))
            {
                throw new InvalidDataException("Cannot read the product catalogue " + file);
            }

            var products = new List<ItemMall.Product>();
            var folder = root.GetFolder("Products");
            if (folder != null)
            {
                foreach (var item in folder.Items)
                {
                    products.Add(ReadProduct((StorageFolder)item, file));
                }
            }

            if (products.Select(p => p.Id).Distinct().Count() != products.Count)
            {
                throw new InvalidDataException(file + ": product ids repeat");
            }

            var catalogue = new Catalogue(ReadCurrencies(root.GetFolder("StartBalance")), products.ToArray(), new SpecialOfferTemplate[0]);
            var artefacts = root.GetFolder("Artefacts") ?? new StorageFolder();
            catalogue.ArtefactMarketReroll = new ItemMall.ArtefactMarketReroll(ReadCurrencies(artefacts.GetFolder("Reroll")), 0);
            catalogue.RerollMultiplier = artefacts.GetItemAsFloat("RerollMultiplier");
            catalogue.SlotPurchaseMultiplier = artefacts.GetItemAsFloat("SlotPurchaseMultiplier");
            catalogue.SlotMaxCount = artefacts.GetItemAsInt("SlotMaxCount");
            catalogue.ArtefactShards = (artefacts.GetFolder("Shards") ?? new StorageFolder()).Items.Cast<StorageFolder>()
                .Select(f => new ItemMall.ArtefactShard((short)f.GetItemAsInt("ItemId"), ReadCurrencies(f), 0)).ToArray();
            catalogue.ArtefactUpgrades = (artefacts.GetFolder("Upgrades") ?? new StorageFolder()).Items.Cast<StorageFolder>()
                .Select(f => new ItemMall.ArtefactUpgrade((byte)f.GetItemAsInt("Level"),
                    (Shared.CommonData.ArtefactType)Enum.Parse(typeof(Shared.CommonData.ArtefactType), f.GetItemAsString("Type")),
                    (Shared.CommonData.ArtefactRarity)Enum.Parse(typeof(Shared.CommonData.ArtefactRarity), f.GetItemAsString("Rarity")),
                    ReadCurrencies(f), 0)).ToArray();
            var offers = new List<SpecialOfferTemplate>();
            folder = root.GetFolder("SpecialOffers");
            if (folder != null)
            {
                foreach (StorageFolder item in folder.Items)
                {
                    var offer = new SpecialOfferTemplate
                    {
                        Id = item.GetItemAsInt("Id"),
                        InAppProductId = item.GetItemAsString("InAppProductId"),
                        Product = catalogue.Find(item.GetItemAsInt("ProductId")),
                        Hours = item.GetItemAsInt("Hours"),
                        Banner = item.GetItemAsString("Banner"),
                    };
                    if (offer.Id <= 0 || offer.Product == null || offer.Hours <= 0 || offers.Any(o => o.Id == offer.Id))
                    {
                        throw new InvalidDataException(file + ": special offer '" + item.Name + "' needs a new positive Id, a ProductId of the catalogue and positive Hours");
                    }

                    offers.Add(offer);
                }
            }

            catalogue.SpecialOffers = offers.ToArray();
            return catalogue;
        }

        private static ItemMall.Product ReadProduct(StorageFolder folder, string file)
        {
            long id = folder.GetItemAsInt("Id");
            ItemMall.Item.Type type;
            if (id <= 0 || !Enum.TryParse(folder.GetItemAsString("Type"), out type)
                || (type != ItemMall.Item.Type.Hero && type != ItemMall.Item.Type.Rune && type != ItemMall.Item.Type.RuneSet && type != ItemMall.Item.Type.InventoryItem))
            {
                throw new InvalidDataException(file + ": product '" + folder.Name + "' needs a positive Id and a Type of Hero, Rune, RuneSet or InventoryItem");
            }

            // The parameters the game's item description names for the kind, all of them.
            // (The game's list of descriptions leaves the inventory item's out.)
            var description = type == ItemMall.Item.Type.InventoryItem ? new ItemMall.InventoryItemItemDescription() : ItemMall.ItemDescriptions.First(d => d.Type == type);
            var paramsFolder = folder.GetFolder("Params") ?? new StorageFolder();
            var itemParams = description.Params.Select(p =>
            {
                if (paramsFolder.GetItemAsString(p.Name) == null)
                {
                    throw new InvalidDataException(file + ": product " + id + " lacks the parameter " + p.Name);
                }

                return new ItemMall.ItemParam { Name = p.Name, ParamType = p.Type, LongValue = paramsFolder.GetItemAsInt(p.Name) };
            }).ToArray();

            var prices = new List<ItemMall.Price>();
            var pricesFolder = folder.GetFolder("Prices");
            if (pricesFolder != null)
            {
                foreach (var item in pricesFolder.Items)
                {
                    var priceFolder = (StorageFolder)item;
                    var amount = ReadCurrencies(priceFolder);
                    prices.Add(new ItemMall.Price(priceFolder.GetItemAsInt("Id"), amount.HardValue, amount.SoftValue, amount.UncomValue, amount.RareValue));
                }
            }

            if (prices.Count == 0 || prices.Any(p => p.Id <= 0 || p.IsNegative()))
            {
                throw new InvalidDataException(file + ": product " + id + " needs prices with positive ids and no negative amount");
            }

            if (type == ItemMall.Item.Type.InventoryItem)
            {
                sCounts[id] = folder.GetItemAsString("Count") != null ? folder.GetItemAsInt("Count") : 1;
            }

            return new ItemMall.Product(id, folder.GetItemAsString("Name"), folder.GetItemAsString("Description"), folder.GetItemAsString("Icon"),
                new ItemMall.Item(id, type, itemParams), prices.ToArray());
        }

        private static Currencies ReadCurrencies(StorageFolder folder)
        {
            if (folder == null)
            {
                return new Currencies();
            }

            return new Currencies(folder.GetItemAsInt(Currencies.HARD), folder.GetItemAsInt(Currencies.SOFT),
                folder.GetItemAsInt(Currencies.UNCOM), folder.GetItemAsInt(Currencies.RARE));
        }
    }
}
