/*
 * Defines the shop catalogue that is sent over the wire. A product has an Id, localized text, an
 * icon, the Item it grants, a list of prices and a validity window. Separate catalogue types group
 * heroes with their skins, rune levels, equipment upgrades and inventory goods. Every wire type
 * implements IDataStruct, and its Serialize passes each field by ref to one IBinarySerializer, so
 * the same method both writes and reads, and the field order is the wire format. Items carry
 * named, typed parameters, and the ItemDescription subclasses list the names and types each kind
 * of item expects.
 */
using System;
using System.Text;
using Shared.BinarySerializer;

namespace Shared.Meta {
	public class ItemMall {
		/// <summary>
		/// Wraps the full product list so the whole catalogue travels as one IDataStruct.
		/// </summary>
		public class AllProducts : IDataStruct {
			private Product[] _products;

			public AllProducts() { }
			public AllProducts(Product[] products) {
				_products = products;
			}

			public Product[] Products { get { return _products; } set { _products = value; } }

			// IDataStruct interface implementation.
			public bool Serialize(IBinarySerializer dst) {
				// The product array is the only field, so the wire form is just that array.
				dst.Add(ref _products);
				return true;
			}
		}

		public class Item : IDataStruct {
			public enum Type : byte {
				Undefined = 0,
				Hero,				// Hero item can garant the hero itself with all its skins.
				Rune,
				RuneSet,			// RuneSet item can garant all heroes' runes within a set.
				Currencies,			// Currencies item can garant the corresponding privilegies.
				Skin,				// Skin item can garant the desired skin to the target hero.
				InventoryItem,		// Inventory item can garant the desired inventory item.
				EquipmentLevelUp,	// Item for equipment level up.
                RuneLevel,			// Rune Level item, for runes that have upgradeable level.
                Max,
			}
			/// <summary>
			/// Shared sentinel with Id -1, kind Undefined and no parameters; Product.Empty points
			/// at it.
			/// </summary>
			public static readonly Item Empty = new Item(-1, Type.Undefined, null);

			public long Id { get { return _id; } private set { _id = value; } }
			public Type ItemType { get; private set; }
			public ItemParam[] ItemParams { get { return _params; } private set { _params = value; } }

			private long _id;
			private ItemParam[] _params;

			public Item() { }
			public Item(long id, Type itemType, ItemParam[] itemParams) {
				Id = id;
				ItemType = itemType;
				ItemParams = itemParams;
			}

			/// <summary>
			/// Scans the parameters in order, skips null entries and converts the first one whose
			/// name matches, ignoring case. For example, ParamAs&lt;long&gt;("heroid") finds a
			/// parameter named "HeroID" and returns its LongValue. A missing name returns
			/// default(T), which is 0 for numbers, so a missing parameter looks the same as one
			/// whose value is zero.
			/// </summary>
			public T ParamAs<T>(string name) where T : struct {
				if (_params == null) { return default (T); }
				for (int i = 0; i < _params.Length; ++i) {
					ItemParam itemParam = _params[i];
					if (itemParam != null && itemParam.Name.Equals (name, StringComparison.OrdinalIgnoreCase)) {
						return itemParam.As<T> ();
					}
				}
				return default (T);
			}

			// IDataStruct interface implementation.
			public bool Serialize(IBinarySerializer dst) {
				// The enum goes through a byte because Add works on a ref byte. The cast back on
				// the next line restores the kind when reading and changes nothing when writing.
				// The kind comes before the Id and the parameters, and both sides must keep this
				// order.
				byte t = (byte)ItemType;
				dst.Add(ref t);
				ItemType = (Type)t;

				dst.Add(ref _id);
				dst.Add(ref _params);

				return true;
			}
		}

		/// <summary>
		/// Schema entry pairing a parameter name with the ItemParam.Type that its value should
		/// have.
		/// </summary>
		public struct ParamDescription
        {
            public string Name;
			public ItemParam.Type Type;

            public ParamDescription(string name, ItemParam.Type type)
            {
                Name = name;
                Type = type;
            }
        }

		/// <summary>
		/// Base for the per-kind parameter schemas; only the subclass constructors set Type and
		/// Params.
		/// </summary>
		public abstract class ItemDescription {
			public Item.Type Type { get; protected set; }
			public ParamDescription[] Params { get; protected set; }

			protected ItemDescription() { }
		}

		public class HeroItemDescription: ItemDescription {
			public const Item.Type TYPE = Item.Type.Hero;

			public const string HERO_ID = "HeroID";

			public HeroItemDescription() {
				Type = Item.Type.Hero;
				// These names are the keys that Item.ParamAs looks up, matched ignoring case.
				Params = new ParamDescription[] {
					new ParamDescription(HERO_ID, ItemParam.Type.Long)
				};
			}
		}

		public class RuneItemDescription: ItemDescription {
			public const Item.Type TYPE = Item.Type.Rune;

			public const string HERO_ID = "HeroID";
			public const string RUNE_ID = "RuneID";

			public RuneItemDescription() {
				Type = Item.Type.Rune;
				Params = new ParamDescription[] {
					new ParamDescription(HERO_ID, ItemParam.Type.Long),
					new ParamDescription(RUNE_ID, ItemParam.Type.Long)
				};
			}
		}

		public class RuneSetItemDescription: ItemDescription {
			public const Item.Type TYPE = Item.Type.RuneSet;

			public const string HERO_ID = "HeroID";

			public RuneSetItemDescription() {
				Type = Item.Type.RuneSet;
				Params = new ParamDescription[] {
					new ParamDescription(HERO_ID, ItemParam.Type.Long)
				};
			}
		}

		public class CurrenciesItemDescription: ItemDescription {
			public const Item.Type TYPE = Item.Type.Currencies;

			public const string GEMS = "Gems";
			public const string COINS = "Coins";
			public const string UNCOM = "Uncom";
			public const string RARE = "Rare";

			public CurrenciesItemDescription() {
				Type = Item.Type.Currencies;
				// A currencies grant holds four independent amounts, each stored as a Long
				// parameter.
				Params = new ParamDescription[] {
					new ParamDescription(GEMS, ItemParam.Type.Long),
					new ParamDescription(COINS, ItemParam.Type.Long),
					new ParamDescription(UNCOM, ItemParam.Type.Long),
					new ParamDescription(RARE, ItemParam.Type.Long)
				};
			}
		}

		public class SkinItemDescription: ItemDescription {
			public const Item.Type TYPE = Item.Type.Skin;

			public const string HERO_ID = "HeroID";
			public const string SKIN_ID = "SkinID";
			public const string ACTIVE_TIME = "ActiveTime";

			public SkinItemDescription() {
				Type = Item.Type.Skin;
				// A skin grant names both the hero and the skin, plus an ActiveTime value, all
				// stored as Long.
				Params = new ParamDescription[] {
					new ParamDescription(HERO_ID, ItemParam.Type.Long),
					new ParamDescription(SKIN_ID, ItemParam.Type.Long),
					new ParamDescription(ACTIVE_TIME, ItemParam.Type.Long)
				};
			}
		}

        public class RuneLevelItemDescription : ItemDescription {
            public const Item.Type TYPE = Item.Type.RuneLevel;

            public const string RUNE_LEVEL = "RuneLevel";

            public RuneLevelItemDescription() {
                Type = Item.Type.RuneLevel;
                Params = new ParamDescription[] {
					new ParamDescription(RUNE_LEVEL, ItemParam.Type.Long)
				};
            }
        }

		public class InventoryItemItemDescription : ItemDescription {
			public const Item.Type TYPE = Item.Type.InventoryItem;

			public const string ITEM_ID = "ItemID";

			public InventoryItemItemDescription() {
				Type = Item.Type.InventoryItem;
				Params = new ParamDescription[] {
					new ParamDescription(ITEM_ID, ItemParam.Type.Long)
				};
			}
		}

		public class EquipmentLevelUpItemDescription : ItemDescription {
			public const Item.Type TYPE = Item.Type.EquipmentLevelUp;

			public const string LEVEL = "Level";

			public EquipmentLevelUpItemDescription() {
				Type = Item.Type.EquipmentLevelUp;
				Params = new ParamDescription[] {
					new ParamDescription(LEVEL, ItemParam.Type.Long)
				};
			}
		}

		/// <summary>
		/// One description instance each for Hero, Rune, RuneSet, Currencies and Skin, in that
		/// order. The field is readonly, but the array slots themselves can still be reassigned.
		/// </summary>
		public static readonly ItemDescription[] ItemDescriptions = new ItemDescription[] {
			new HeroItemDescription(),
			new RuneItemDescription(),
			new RuneSetItemDescription(),
			new CurrenciesItemDescription(),
			new SkinItemDescription()
		};

		public class ItemParam: IDataStruct {
			/// <summary>
			/// Long is the only value kind, and it is sent as a single byte.
			/// </summary>
			public enum Type : byte {
				Long = 0
			}

			public string Name { get { return _name; } set { _name = value; } }
			public Type ParamType { get { return _type; } set { _type = value; } }
			public long LongValue { get { return _longValue; } set { _longValue = value; } }

			private string _name;
			private Type _type;
			private long _longValue;

			public ItemParam() { }

			/// <summary>
			/// The Long case goes through Convert.ChangeType. For example, LongValue 5 with T = int
			/// gives 5, a value outside int range throws OverflowException, and a T that a long
			/// cannot convert to throws InvalidCastException. A kind without a case returns
			/// defaultValue.
			/// </summary>
			public T As<T>(T defaultValue = default(T)) where T : struct {
				switch (_type) {
				case Type.Long: return (T)Convert.ChangeType(LongValue, typeof(T));
				}
				return defaultValue;
			}

			// IDataStruct interface implementation.
			public bool Serialize(IBinarySerializer dst) {
				// Wire order is name, type byte, then value, and reading must follow the same
				// order. The type is cast back after Add so that reading restores it.
				dst.Add(ref _name);
				byte t = (byte)_type;
				dst.Add(ref t);
				_type = (Type)t;
				dst.Add(ref _longValue);
				return true;
			}
		}

		/// <summary>
		/// A priced option: an Id plus the currency amounts kept by Currencies. The constructor
		/// passes hard, soft, uncom and rare straight to the base.
		/// </summary>
		public class Price: Currencies, IDataStruct {
			public long Id { get { return _id; } private set { _id = value; } }

			private long _id;

			public Price() { }
			public Price(long id, int hard, int soft, int uncom, int rare) : base (hard, soft, uncom, rare) {
				_id = id;
			}

			/// <summary>
			/// The Id precedes the base currency fields on the wire, and a false result from the
			/// base stops the chain.
			/// </summary>
			public override bool Serialize(IBinarySerializer dst) {
				dst.Add(ref _id);
				if (!base.Serialize(dst)) { return false; }
				return true;
			}
		}

		public class Product: IDataStruct {
			/// <summary>
			/// Sentinel product with Id -1, an empty name and Item.Empty. The six-argument
			/// constructor gives it the widest validity window.
			/// </summary>
			public static readonly Product Empty = new Product(-1, string.Empty, null, null, Item.Empty, null);
			
			public long Id { get { return _id; } private set { _id = value; } }
			public string Name { get { return _name; } private set { _name = value; } }
			public string Description { get { return _description; } private set { _description = value; } }
			public string Icon { get { return _icon; } private set { _icon = value; } }
            public Item Item { get { return _item; } private set { _item = value; } }
			public Price[] Prices { get { return _prices; } private set { _prices = value; } }
            /// <summary>
            /// Both bounds are stored as Unix time and converted back to DateTime on every get.
            /// </summary>
            public DateTime ValidFrom { get { return UnixTime.UnixTimeToDateTime (_validFromTime); } }
            public DateTime ValidTo { get { return UnixTime.UnixTimeToDateTime (_validToTime); } }

			private long _id;
			private string _name;
			private string _description;
			private string _icon;
            private Item _item;
			private Price[] _prices;
            private long _validFromTime;
            private long _validToTime;
			
			public Product() { }
            /// <summary>
            /// Defaults the window to DateTime.MinValue through DateTime.MaxValue and passes -1 for
            /// itemDescId.
            /// </summary>
            public Product(long id, string name, string description, string icon, Item item, Price[] prices) : this(id, name, description, icon, item, prices, DateTime.MinValue, DateTime.MaxValue, -1) { }
			public Product(long id, string name, string description, string icon, Item item, Price[] prices, DateTime validFrom, DateTime validTo, short itemDescId) {
				_id = id;
				_name = name;
				_description = description;
				_icon = icon;
                _item = item;
				_prices = prices;
                // The window is converted to Unix time here because the long fields are what get
                // serialized.
                _validFromTime = UnixTime.DateTimeToUnixTime (validFrom);
                _validToTime = UnixTime.DateTimeToUnixTime (validTo);
			}
			
			// IDataStruct interface implementation.
			public bool Serialize(IBinarySerializer dst) {
				// Wire order: id, name, description, icon, item, prices, valid-from, valid-to.
				dst.Add(ref _id);
				dst.Add(ref _name);
				dst.Add(ref _description);
				dst.Add(ref _icon);
                dst.Add(ref _item);
				dst.Add(ref _prices);
                dst.Add(ref _validFromTime);
                dst.Add(ref _validToTime);
				return true;
			}
		}

		/// <summary>
		/// Links a catalogue entry back to a Product by Id. Every override calls base.Serialize
		/// first, so ProductId always leads the record.
		/// </summary>
		public abstract class BasedOnProduct: IDataStruct {
			public long ProductId;

			public BasedOnProduct() { }
			public BasedOnProduct(long productId) { ProductId = productId; }

			public virtual bool Serialize(IBinarySerializer dst) {
				dst.Add(ref ProductId);
				return true;
			}
		}
		/// <summary>
		/// Used for entries with a single price; WithPrices below holds several alternatives.
		/// </summary>
		public abstract class WithPrice: BasedOnProduct {
			public Currencies Price;

			public WithPrice() { }
			public WithPrice(Currencies price, long productId) : base (productId) {
				Price = price;
			}

			public override bool Serialize(IBinarySerializer dst) {
				// Base first, so each record is written as ProductId followed by the price.
				if (!base.Serialize(dst)) { return false; }
				dst.Add(ref Price);
				return true;
			}
		}
		public abstract class WithPrices: BasedOnProduct {
			public Currencies[] Prices;
			
			public WithPrices() { }
			public WithPrices(Currencies[] prices, long productId) : base(productId) {
				Prices = prices;
			}
			
			public override bool Serialize(IBinarySerializer dst) {
				if (!base.Serialize(dst)) { return false; }
				dst.Add(ref Prices);
				return true;
			}
		}

		/// <summary>
		/// A hero entry carries its own prices and its skins. Each Skin is its own product with
		/// separate prices.
		/// </summary>
		public class Hero: WithPrices {
            public short HeroId;
			public Skin[] Skins;

			public Hero() { }
			public Hero(short heroId, Skin[] skins, Currencies[] prices, long productId) : base (prices, productId) {
                HeroId = heroId;
				Skins = skins;
			}

			public override bool Serialize(IBinarySerializer dst) {
				// Wire order is ProductId, prices, HeroId, then the nested skin array.
				if (!base.Serialize(dst)) { return false; }
                dst.Add(ref HeroId);
				dst.Add(ref Skins);
				return true;
			}
		}

        /// <summary>
        /// A single-price entry for one rune level; Level is a byte, so it ranges from 0 to 255.
        /// </summary>
        public class RuneLevel: WithPrice {
            public byte Level;

            public RuneLevel() { }
            public RuneLevel(byte level, Currencies price, long productId) : base (price, productId) {
                Level = level;
            }

            public override bool Serialize(IBinarySerializer dst) {
                if (!base.Serialize(dst)) { return false; }
                dst.Add(ref Level);
                return true;
            }
        }

		public class Skin: WithPrices {
            public short SkinId;

			public Skin() { }
			public Skin(short skinId, Currencies[] prices, long productId) : base(prices, productId) {
                SkinId = skinId;
			}

			public override bool Serialize(IBinarySerializer dst) {
				if (!base.Serialize(dst)) { return false; }
                dst.Add(ref SkinId);
				return true;
			}
		}

		/// <summary>
		/// Same layout as RuneLevel: ProductId, one price, then a byte Level.
		/// </summary>
		public class EquipmentLevelUp: WithPrice {
			public byte Level;
			
			public EquipmentLevelUp() { }
			public EquipmentLevelUp(byte level, Currencies price, long productId) : base(price, productId) {
				Level = level;
			}
			
			public override bool Serialize(IBinarySerializer dst) {
				if (!base.Serialize(dst)) { return false; }
				dst.Add(ref Level);
				return true;
			}
		}

		/// <summary>
		/// ItemId is a short, unlike the Long that ItemParam uses for its value.
		/// </summary>
		public class InventoryItem: WithPrices {
			public short ItemId;
			
			public InventoryItem() { }
			public InventoryItem(short itemId, Currencies[] prices, long productId) : base(prices, productId) {
				ItemId = itemId;
			}
			
			public override bool Serialize(IBinarySerializer dst) {
				if (!base.Serialize(dst)) { return false; }
				dst.Add(ref ItemId);
				return true;
			}
		}

		/// <summary>
		/// The shards of one artefact as the black market sells them (ItemId: the shard item). Price
		/// is the first shard's; each shard the slot has sold already, and each one bought with it,
		/// costs SlotPurchaseMultiplier times the one before.
		/// </summary>
		public class ArtefactShard: WithPrice {
			public short ItemId;

			public ArtefactShard() { }
			public ArtefactShard(short itemId, Currencies price, long productId) : base(price, productId) {
				ItemId = itemId;
			}

			/// <summary>
			/// The price of count shards from a slot that has sold soldCount: e.g. price 10,
			/// multiplier 1.5, none sold, two shards: 10 + 15 = 25.
			/// </summary>
			public Currencies ComputePrice(int soldCount, float multiplier, int count) {
				Currencies total = Currencies.Zero;
				for (int i = 0; i < count; i++) {
					total = total.Add(Price.Multiply((float)System.Math.Pow(multiplier, soldCount + i)));
				}
				return total;
			}

			public override bool Serialize(IBinarySerializer dst) {
				if (!base.Serialize(dst)) { return false; }
				dst.Add(ref ItemId);
				return true;
			}
		}

		/// <summary>
		/// A new set of black-market slots: Price the first reroll's, each reroll since the market
		/// restarted costing the restart multiplier times the one before.
		/// </summary>
		public class ArtefactMarketReroll: WithPrice {
			public ArtefactMarketReroll() { }
			public ArtefactMarketReroll(Currencies price, long productId) : base(price, productId) { }

			public Currencies ComputePrice(int countOfRerolls, float multiplier) {
				return Price.Multiply((float)System.Math.Pow(multiplier, countOfRerolls));
			}
		}

		/// <summary>
		/// The price of raising an artefact of a type and rarity to Level.
		/// </summary>
		public class ArtefactUpgrade: WithPrice {
			public byte Level;
			public Shared.CommonData.ArtefactType Type;
			public Shared.CommonData.ArtefactRarity Rarity;

			public ArtefactUpgrade() { }
			public ArtefactUpgrade(byte level, Shared.CommonData.ArtefactType type, Shared.CommonData.ArtefactRarity rarity, Currencies price, long productId) : base(price, productId) {
				Level = level;
				Type = type;
				Rarity = rarity;
			}

			public override bool Serialize(IBinarySerializer dst) {
				if (!base.Serialize(dst)) { return false; }
				dst.Add(ref Level);
				byte type = (byte)Type;
				byte rarity = (byte)Rarity;
				dst.Add(ref type);
				dst.Add(ref rarity);
				Type = (Shared.CommonData.ArtefactType)type;
				Rarity = (Shared.CommonData.ArtefactRarity)rarity;
				return true;
			}
		}

		/// <summary>
		/// Catalogue grouped by kind for lookup, separate from the flat product list in
		/// AllProducts.
		/// </summary>
		public class StructuredProducts: IDataStruct {
            public Hero[] Heroes;
			public RuneLevel[] RuneLevels;
			public EquipmentLevelUp[] EquipmentLevelUps;
			public InventoryItem[] InventoryItems;
			public ArtefactShard[] ArtefactShards;
			public ArtefactMarketReroll ArtefactMarketReroll;
			public ArtefactUpgrade[] ArtefactUpgrades;

			public StructuredProducts() { }

			/// <summary>
			/// The black market's offer of the shard item, or null.
			/// </summary>
			public ArtefactShard FindArtefactShard(short itemId) {
				if (ArtefactShards != null) {
					foreach (ArtefactShard shard in ArtefactShards) {
						if (shard.ItemId == itemId) { return shard; }
					}
				}
				return null;
			}

            /// <summary>
            /// Linear scan that returns the first hero with the given HeroId, or null if none
            /// matches.
            /// </summary>
            public Hero FindHero (short heroId) {
                foreach (Hero hero in Heroes) {
                    if (hero.HeroId == heroId) { return hero; }
                }
                return null;
            }

            /// <summary>
            /// Finds the hero first and then scans its skins. For example, heroId 3 with skinId 7
            /// returns skin 7 of hero 3, while an unknown hero or an unknown skin returns null.
            /// </summary>
            public Skin FindHeroSkin(short heroId, short skinId) {
                Hero hero = FindHero (heroId);
                if (hero != null) {
                    foreach (Skin skin in hero.Skins) {
                        if (skin.SkinId == skinId) { return skin; }
                    }
                }
                return null;
            }

			// IDataStruct interface implementation.
			public bool Serialize(IBinarySerializer dst) {
                // Arrays are written in a fixed order: heroes, rune levels, equipment upgrades,
                // then inventory items.
                dst.Add(ref Heroes);
				dst.Add(ref RuneLevels);
				dst.Add(ref EquipmentLevelUps);
				dst.Add(ref InventoryItems);
				dst.Add(ref ArtefactShards);
				dst.Add(ref ArtefactMarketReroll);
				dst.Add(ref ArtefactUpgrades);
				return true;
			}
		}
	}
}
