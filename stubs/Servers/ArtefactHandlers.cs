/*
 * Stand-in game servers: the meta server's artefacts and black market. The artefacts and their
 * shard items are the game's own descriptions (Assets/LogicResources/Runtime/Data/Sparks.bytes and
 * Inventory.bytes, found as the quests are), the prices the catalogue's (Catalogue.cs: Artefacts).
 * A player owns no artefact at first; the market is made when first needed: one slot per artefact
 * (its shards, SlotMaxCount of them; an Epic artefact's slot is special, for premium accounts),
 * taken in turn from the artefacts from the reroll count on, until the next reroll an hour on.
 *  - ArtefactMarket/refresh: answers Ok and pushes the market (a new one once its time has passed).
 *  - InGamePurchase/PurchaseArtefactMarketReroll: the price must be the catalogue's for the reroll
 *    count (else PriceNotFound) and the balance must hold it (else NotEnoughResources); debits it,
 *    counts the reroll, makes new slots, pushes the common data and the market.
 *  - InGamePurchase/PurchaseArtefactMarketSlot: Count shards of a slot (no more than it has left,
 *    a special slot only for a premium account, which no account is here: AccessDenied) at the price the slot's product
 *    gives; debits it, adds the shards to the artefact (owned from then on, at level 1) and pushes
 *    the common data, the artefacts and the market.
 *  - InGamePurchase/PurchaseArtefactUpgrade: an owned artefact below its top level with the shards
 *    its next level takes, at the catalogue's price for that level, type and rarity; spends both
 *    and raises the level; pushes the common data and the artefacts.
 */
using System;
using System.IO;
using System.Linq;

using MetaGame;
using Shared;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;

namespace Servers
{
    public static class ArtefactHandlers
    {
        public const int RerollSeconds = 3600;

        private static ArtefactsDescriptions sArtefacts;
        private static InventoryDescriptions sItems;

        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.ArtefactMarket, InGameMessageCode.MsgIdArtefactMarketRefreshRequest, Refresh);
            meta.Register(MetaCommand.InGamePurchase, InGameMessageCode.MsgIdPurchaseArtefactMarketRerollRequest, Reroll);
            meta.Register(MetaCommand.InGamePurchase, InGameMessageCode.MsgIdPurchaseArtefactMarketSlotRequest, BuySlot);
            meta.Register(MetaCommand.InGamePurchase, InGameMessageCode.MsgIdPurchaseArtefactItemUpgradeRequest, Upgrade);
        }

        /// <summary>The game's artefact descriptions.</summary>
        public static ArtefactsDescriptions Descriptions
        {
            get
            {
                if (sArtefacts == null)
                {
                    sArtefacts = new ArtefactsDescriptions();
                    sArtefacts.Init(File.ReadAllBytes(DataFile("Sparks.bytes")));
                    sItems = new InventoryDescriptions();
                    sItems.Init(File.ReadAllBytes(DataFile("Inventory.bytes")));
                }
                return sArtefacts;
            }
        }

        public static Artefacts ArtefactsOf(Account player)
        {
            return new Artefacts(player.Artefacts.Values.ToArray());
        }

        public static ArtefactMarketSlots MarketOf(GameState state, Account player)
        {
            if (player.Market == null || player.Market.NextRerollTime <= UnixTime.UnixTimeNow())
            {
                player.Market = NewMarket(state, player.Market != null ? player.Market.CountOfRerolls : 0);
            }
            return player.Market;
        }

        private static ArtefactMarketSlots NewMarket(GameState state, int countOfRerolls)
        {
            var artefacts = Descriptions.AllArtefacts.OrderBy(a => a.Id).ToArray();
            var slots = new ArtefactMarketSlot[artefacts.Length];
            for (int i = 0; i < slots.Length; i++)
            {
                var artefact = artefacts[(i + countOfRerolls) % artefacts.Length];
                slots[i] = new ArtefactMarketSlot
                {
                    DescId = (short)(i + 1),
                    ShardDescId = artefact.ShardItemId,
                    MaxCount = state.Catalogue.SlotMaxCount,
                    IsSpecial = artefact.Rarity == ArtefactRarity.Epic,
                };
            }
            return new ArtefactMarketSlots(slots)
            {
                NextRerollTime = (int)UnixTime.UnixTimeNow() + RerollSeconds,
                CountOfRerolls = countOfRerolls,
                ConsecutiveMarketRestartMultiplier = state.Catalogue.RerollMultiplier,
                SlotPurchaseMultiplier = state.Catalogue.SlotPurchaseMultiplier,
            };
        }

        private static Answer Refresh(MetaCall call)
        {
            call.Push(call.Player, PlayerContextSubCommand.UpdateArtefactMarket, MarketOf(call.State, call.Player));
            return Answer.Ok(null, "market until " + call.Player.Market.NextRerollTime);
        }

        private static Answer Reroll(MetaCall call)
        {
            var request = call.Data as PurchaseArtefactMarketRerollRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid PurchaseArtefactMarketRerollRequest");
            }
            var player = call.Player;
            var market = MarketOf(call.State, player);
            var price = call.State.Catalogue.ArtefactMarketReroll.ComputePrice(market.CountOfRerolls, market.ConsecutiveMarketRestartMultiplier);
            var answer = Pay(player, price, request.Price, "reroll " + market.CountOfRerolls);
            if (answer.HasValue)
            {
                return answer.Value;
            }
            player.Market = NewMarket(call.State, market.CountOfRerolls + 1);
            call.Push(player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(player));
            call.Push(player, PlayerContextSubCommand.UpdateArtefactMarket, player.Market);
            return Answer.Ok(null, "reroll " + market.CountOfRerolls + " for " + ShopHandlers.Text(price));
        }

        private static Answer BuySlot(MetaCall call)
        {
            var request = call.Data as PurchaseArtefactMarketSlotRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid PurchaseArtefactMarketSlotRequest");
            }
            var player = call.Player;
            var market = MarketOf(call.State, player);
            var slot = market.GetArtefactMarketSlotBySlotId(request.SlotDescId);
            var shard = slot != null ? call.State.Catalogue.ArtefactShards.FirstOrDefault(s => s.ItemId == slot.ShardDescId) : null;
            var artefact = slot != null ? Descriptions.GetDescriptionByShard(slot.ShardDescId) : null;
            if (shard == null || artefact == null || request.Count > slot.MaxCount - slot.Count)
            {
                return Answer.Fail(Error.BadRequest, "slot " + request.SlotDescId + ", " + request.Count + " shards");
            }
            if (slot.IsSpecial)
            {
                // The player context carries no account type: no account is premium here.
                return Answer.Fail(Error.AccessDenied, "special slot " + slot.DescId + " without a premium account");
            }
            var price = shard.ComputePrice(slot.Count, market.SlotPurchaseMultiplier, request.Count);
            var answer = Pay(player, price, request.Price, request.Count + " shards of slot " + slot.DescId);
            if (answer.HasValue)
            {
                return answer.Value;
            }
            slot.Count += request.Count;
            Artefact owned;
            if (!player.Artefacts.TryGetValue(artefact.Id, out owned))
            {
                owned = new Artefact { DescriptionId = artefact.Id, Level = 1 };
                player.Artefacts.Add(artefact.Id, owned);
            }
            owned.Count += request.Count;
            call.Push(player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(player));
            call.Push(player, PlayerContextSubCommand.UpdateArtefacts, ArtefactsOf(player));
            call.Push(player, PlayerContextSubCommand.UpdateArtefactMarket, market);
            return Answer.Ok(null, request.Count + " shards of artefact " + artefact.Id + " for " + ShopHandlers.Text(price));
        }

        private static Answer Upgrade(MetaCall call)
        {
            var request = call.Data as PurchaseArtefactUpgradeRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid PurchaseArtefactUpgradeRequest");
            }
            var player = call.Player;
            var artefact = Descriptions.GetDescription(request.DescId);
            Artefact owned;
            if (artefact == null || !player.Artefacts.TryGetValue(request.DescId, out owned))
            {
                return Answer.Fail(Error.BadRequest, "artefact " + request.DescId + " is not owned");
            }
            var next = artefact.GetLevelData(owned.Level + 1);
            var shardItem = sItems.GetItemData(artefact.ShardItemId) as IArtefactShardItemData;
            var upgrade = next == null || shardItem == null ? null : call.State.Catalogue.ArtefactUpgrades
                .FirstOrDefault(u => u.Level == owned.Level + 1 && u.Type == artefact.Type && u.Rarity == shardItem.Rarity);
            if (upgrade == null || owned.Count < next.ShardsCount)
            {
                return Answer.Fail(Error.BadRequest, "artefact " + request.DescId + " cannot reach level " + (owned.Level + 1));
            }
            var answer = Pay(player, upgrade.Price, upgrade.Price, "artefact " + request.DescId + " to level " + (owned.Level + 1));
            if (answer.HasValue)
            {
                return answer.Value;
            }
            owned.Count -= next.ShardsCount;
            owned.Level++;
            call.Push(player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(player));
            call.Push(player, PlayerContextSubCommand.UpdateArtefacts, ArtefactsOf(player));
            return Answer.Ok(null, "artefact " + request.DescId + " at level " + owned.Level + " for " + ShopHandlers.Text(upgrade.Price));
        }

        /// <summary>Debits the price when the client asked for it and the balance holds it; else the failure.</summary>
        private static Answer? Pay(Account player, Currencies price, Currencies asked, string what)
        {
            if (!price.IsLessOrEqualThan(asked) || !price.IsGreaterOrEqualThan(asked))
            {
                return Answer.Fail(Error.PriceNotFound, what + ": " + ShopHandlers.Text(asked) + " is not the price " + ShopHandlers.Text(price));
            }
            if (!player.Balance.IsGreaterOrEqualThan(price))
            {
                return Answer.Fail(Error.NotEnoughResources, what + ": the balance does not hold " + ShopHandlers.Text(price));
            }
            player.Balance = player.Balance.Sub(price);
            return null;
        }

        internal static string DataFile(string name)
        {
            string relative = Path.Combine("Assets", "LogicResources", "Runtime", "Data", name);
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
                {
                    string path = Path.Combine(folder.FullName, relative);
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }
            return relative;
        }
    }
}
