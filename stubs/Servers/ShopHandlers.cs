/*
 * Stand-in game servers: the meta server's shop and rune requests and the player context it
 * pushes. Purchases/GetAllProducts lists the catalogue (Catalogue.cs); Purchases/PurchaseProduct
 * checks the chosen ItemMall.Price (price id 0: the product's first) against the balance with the
 * game's Currencies methods, debits it, gives the item (a hero with one default rune set, a rune of
 * an owned hero, or one more rune set of an owned hero) and pushes the player context:
 * UpdateCommonData (the balance), UpdateHeroes, UpdateRunes (the hero's runes) and UpdateRuneSets;
 * a hero owned already is refused OverPurchaseDenied, a rune owned already AlreadyPurchased (the
 * codes the game's bot reads as owned);
 * an inventory item (a resource pack: its Count of the item) goes to the inventory, and
 * UpdateCommonData and UpdateInventory are pushed. Runes/UpdateRuneSet sets or
 * updates a rune set of an owned hero (a set id the hero lacks makes a new set, 0 the next free
 * id) and pushes UpdateRuneSets; its runes must not repeat (the game's bot sets runes 1..N right
 * after buying a hero, so owning them is not required).
 */
using System.Collections.Generic;
using System.Linq;

using MetaGame;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;
using PlayerCommon = Shared.Protocol.PlayerContext.Common;

namespace Servers
{
    public static class ShopHandlers
    {
        public const int MaxRuneSets = 5;

        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Purchases, (byte)PurchasesSubCommand.GetAllProducts, GetAllProducts);
            meta.Register(MetaCommand.Purchases, (byte)PurchasesSubCommand.PurchaseProduct, PurchaseProduct);
            meta.Register(MetaCommand.Runes, (byte)RunesSubCommand.UpdateRuneSet, UpdateRuneSet);
        }

        private static Answer GetAllProducts(MetaCall call)
        {
            var catalogue = call.State.Catalogue;
            var response = new AllItemMallProductsResponse
            {
                AllProducts = new ItemMall.AllProducts(catalogue.Products),
                StructuredProducts = catalogue.Structured(),
            };
            return Answer.Ok(response, catalogue.Products.Length + " products");
        }

        internal static Answer PurchaseProduct(MetaCall call)
        {
            var request = call.Data as PurchaseProductRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid PurchaseProductRequest");
            }

            var player = call.Player;
            var product = call.State.Catalogue.Find(request.productId);
            if (product == null)
            {
                return Answer.Fail(Error.PurchaseNotFound, "product " + request.productId);
            }

            // Price 0: the product's first (the item mall's sections know a product's prices, not their ids).
            var price = request.priceId == 0 ? product.Prices.FirstOrDefault() : product.Prices.FirstOrDefault(p => p.Id == request.priceId);
            if (price == null)
            {
                return Answer.Fail(Error.PriceNotFound, "product " + product.Id + ", price " + request.priceId);
            }

            OwnedHero hero;
            string what;
            var refused = CheckItem(player, product.Item, out hero, out what);
            if (refused != null)
            {
                return refused.Value;
            }

            if (!price.IsLessOrEqualThan(player.Balance))
            {
                return Answer.Fail(Error.NotEnoughResources, what + " costs " + Text(price) + ", balance " + Text(player.Balance));
            }

            var before = player.Balance;
            player.Balance = player.Balance.Sub(price);
            if (product.Item.ItemType == ItemMall.Item.Type.InventoryItem)
            {
                short itemId = product.Item.ParamAs<short>(ItemMall.InventoryItemItemDescription.ITEM_ID);
                int count = call.State.Catalogue.CountOf(product);
                MissionHandlers.InventoryOf(player);
                int held;
                player.Inventory.TryGetValue(itemId, out held);
                player.Inventory[itemId] = held + count;
                call.Push(player, PlayerContextSubCommand.UpdateCommonData, CommonData(player));
                call.Push(player, PlayerContextSubCommand.UpdateInventory, MissionHandlers.InventoryOf(player));
                return Answer.Ok(new Currencies(player.Balance), "product " + product.Id + " (" + count + " of item " + itemId
                    + ") for " + Text(price) + ": balance " + Text(before) + " -> " + Text(player.Balance));
            }

            hero = GiveItem(player, product.Item, hero);
            PushContext(call, hero);
            return Answer.Ok(new Currencies(player.Balance), "product " + product.Id + " (" + what + ") for " + Text(price)
                + ": balance " + Text(before) + " -> " + Text(player.Balance));
        }

        /// <summary>Null when the player may get the item; else the refusal. The hero it is of (null when not owned).</summary>
        internal static Answer? CheckItem(Account player, ItemMall.Item item, out OwnedHero hero, out string what)
        {
            short heroId = item.ParamAs<short>(ItemMall.HeroItemDescription.HERO_ID);
            player.Heroes.TryGetValue(heroId, out hero);
            what = item.ItemType + " of hero " + heroId;
            switch (item.ItemType)
            {
                case ItemMall.Item.Type.Hero:
                    if (hero != null)
                    {
                        return Answer.Fail(Error.OverPurchaseDenied, what);
                    }

                    break;
                case ItemMall.Item.Type.Rune:
                    byte runeId = item.ParamAs<byte>(ItemMall.RuneItemDescription.RUNE_ID);
                    what = "rune " + runeId + " of hero " + heroId;
                    if (hero == null)
                    {
                        return Answer.Fail(Error.HeroNotFound, what);
                    }

                    if (hero.Runes.Contains(runeId))
                    {
                        return Answer.Fail(Error.AlreadyPurchased, what);
                    }

                    break;
                case ItemMall.Item.Type.RuneSet:
                    if (hero == null)
                    {
                        return Answer.Fail(Error.HeroNotFound, what);
                    }

                    if (hero.RuneSets.Count >= MaxRuneSets)
                    {
                        return Answer.Fail(Error.RuneSetListFull, what);
                    }

                    break;
            }

            return null;
        }

        /// <summary>Gives the item (a hero with one default rune set, a rune, a rune set); the hero it is of.</summary>
        internal static OwnedHero GiveItem(Account player, ItemMall.Item item, OwnedHero hero)
        {
            short heroId = item.ParamAs<short>(ItemMall.HeroItemDescription.HERO_ID);
            switch (item.ItemType)
            {
                case ItemMall.Item.Type.Hero:
                    hero = new OwnedHero(heroId);
                    hero.RuneSets.Add(new HeroRuneSet(heroId, 1, "Default", true, new Runes(new Rune[0])));
                    player.Heroes.Add(heroId, hero);
                    break;
                case ItemMall.Item.Type.Rune:
                    hero.Runes.Add(item.ParamAs<byte>(ItemMall.RuneItemDescription.RUNE_ID));
                    break;
                case ItemMall.Item.Type.RuneSet:
                    short setId = (short)(hero.RuneSets.Max(s => s.Id) + 1);
                    hero.RuneSets.Add(new HeroRuneSet(heroId, setId, "Set " + setId, false, new Runes(new Rune[0])));
                    break;
            }

            return hero;
        }

        private static Answer UpdateRuneSet(MetaCall call)
        {
            var request = call.Data as UpdateRuneSetRequest;
            if (request == null || !request.validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid UpdateRuneSetRequest");
            }

            OwnedHero hero;
            if (!call.Player.Heroes.TryGetValue(request.heroId, out hero))
            {
                return Answer.Fail(Error.HeroNotFound, "hero " + request.heroId);
            }

            var runes = request.runes ?? new byte[0];
            if (runes.Distinct().Count() != runes.Length)
            {
                return Answer.Fail(Error.RunesNotValidated, "hero " + request.heroId + " runes " + string.Join(",", runes) + " repeat");
            }

            // Set or update: a set id the hero does not have yet (0: the next free one) makes a new set.
            var set = hero.RuneSets.FirstOrDefault(s => s.Id == request.runeSetId);
            if (set == null)
            {
                if (hero.RuneSets.Count >= MaxRuneSets)
                {
                    return Answer.Fail(Error.RuneSetListFull, "hero " + request.heroId);
                }

                short id = request.runeSetId != 0 ? request.runeSetId : (short)(hero.RuneSets.Max(s => s.Id) + 1);
                set = new HeroRuneSet(request.heroId, id, null, false, null);
                hero.RuneSets.Add(set);
            }

            set.Name = request.name;
            set.Runes = new Runes(runes.Select(r => new Rune(r)).ToArray());
            if (request.isDefault || !hero.RuneSets.Any(s => s.IsDefault))
            {
                foreach (var other in hero.RuneSets)
                {
                    other.IsDefault = other == set;
                }
            }

            call.Push(call.Player, PlayerContextSubCommand.UpdateRuneSets, RuneSets(call.Player));
            return Answer.Ok(set, "hero " + request.heroId + " set " + set.Id + " '" + set.Name + "' runes " + string.Join(",", runes));
        }

        /// <summary>Pushes the player context after a purchase: balance, heroes, the hero's runes, rune sets.</summary>
        internal static void PushContext(MetaCall call, OwnedHero hero)
        {
            var player = call.Player;
            call.Push(player, PlayerContextSubCommand.UpdateCommonData, CommonData(player));
            call.Push(player, PlayerContextSubCommand.UpdateHeroes, Heroes(player));
            call.Push(player, PlayerContextSubCommand.UpdateRunes, new HeroActiveRunes(hero.Id, hero.Runes.Select(r => new Rune(r)).ToArray()));
            call.Push(player, PlayerContextSubCommand.UpdateRuneSets, RuneSets(player));
        }

        public static PlayerCommon CommonData(Account player)
        {
            return new PlayerCommon
            {
                PlayerName = player.Name,
                HardBalance = player.Balance.HardValue,
                SoftBalance = player.Balance.SoftValue,
                UncomBalance = player.Balance.UncomValue,
                RareBalance = player.Balance.RareValue,
                AsyncPvpWins = player.AsyncPvpWins,
                AsyncPvpDefeats = player.AsyncPvpDefeats,
                FacebookId = string.Empty,
                Level = 1,
            };
        }

        public static Heroes Heroes(Account player)
        {
            return new Heroes(player.Heroes.Values
                .Select(h => new Hero(h.Id, 1, 0, new byte[3], 0, 0, 100) { Skins = new HeroSkin[0] })
                .ToArray());
        }

        public static HeroRuneSets RuneSets(Account player)
        {
            return new HeroRuneSets(player.Heroes.Values.SelectMany(h => h.RuneSets).ToArray());
        }

        public static string Text(ICurrencies c)
        {
            return string.Format("{0} hard/{1} soft/{2} uncom/{3} rare", c.HardValue, c.SoftValue, c.UncomValue, c.RareValue);
        }
    }
}
