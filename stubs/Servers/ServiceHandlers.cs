/*
 * Stand-in game servers: the meta server's answers to the game's services.
 *  - Battle/SaveAsyncPvpBattleResult and SaveAsyncPveBattleResult (the battle results the client
 *    kept offline and uploads later): saved as Battle/SaveBattleResult saves them (Battles.cs).
 *  - Common/GetRecentPlayed: the battles the player's saved results name, in the order they were
 *    saved (battleTime counts them), with the infos of the other players in them.
 *  - Common/GetOnlineStatus: online or offline for each known player of the request.
 *  - PlayerContext/SEND_REPORT: a report about another known player is kept with that player; one
 *    about oneself or an unknown player is refused.
 *  - Player/SetExtraData: the device's language, country, time zone offset and platform, kept with
 *    the player.
 *  - Player/GetPlayerDataForMerge: the account a social account is bound to (the auth server's
 *    merge text, SocialBinding.cs): its id, name, level, avatar, account type and balance.
 *  - GACHA/BUY_LIMITED_OFFER: a limited offer bought with game currency: the offer is the catalogue
 *    product of that id, the price must be one of its prices to the last unit; it is then bought as
 *    Purchases/PurchaseProduct buys it (ShopHandlers.cs), and answered with a RewardsResponse.
 */
using System.Collections.Generic;
using System.Linq;

using MetaGame;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.Offers;
using Shared.Protocol.PlayerContext;
using Shared.Protocol.Rewards;

namespace Servers
{
    public static class ServiceHandlers
    {
        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.SaveAsyncPvpBattleResult, Battles.SaveBattleResult);
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.SaveAsyncPveBattleResult, Battles.SaveBattleResult);
            meta.Register(MetaCommand.Common, (byte)CommonQueryCode.GetRecentPlayed, GetRecentPlayed);
            meta.Register(MetaCommand.Common, (byte)CommonQueryCode.GetOnlineStatus, GetOnlineStatus);
            meta.Register((MetaCommand)Protocol.Command.PLAYER_CONTEXT, (byte)Protocol.cToD.SEND_REPORT, SendReport);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.SetExtraData, SetExtraData);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.GetPlayerDataForMerge, GetPlayerDataForMerge);
            meta.Register((MetaCommand)Protocol.Command.GACHA, (byte)Protocol.cToD.BUY_LIMITED_OFFER, BuyLimitedOffer);
        }

        private static Answer GetRecentPlayed(MetaCall call)
        {
            var player = call.Player;
            var battles = player.BattleResults
                .Select((r, i) => new RecentPlayed(i + 1, r.Results.Select(p => p.PlayerId).ToArray()))
                .ToArray();
            var infos = battles.SelectMany(b => b.participants).Distinct()
                .Where(id => id != player.PlayerId)
                .Select(id => call.State.FindById(id))
                .Where(other => other != null)
                .Select(other => PlayerHandlers.Info(player, other))
                .ToArray();
            return Answer.Ok(new RecentPlayedResponse { recentPlayed = battles, infos = infos }, battles.Length + " battles, " + infos.Length + " players");
        }

        private static Answer GetOnlineStatus(MetaCall call)
        {
            var request = call.Data as GetPlayerInfoRequest;
            if (request == null || !request.validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid GetPlayerInfoRequest");
            }

            var entries = request.players
                .Select(id => call.State.FindById(id))
                .Where(other => other != null)
                .Select(other => new OnlineStatusResponse.Entry(other.PlayerId, other.Online ? FriendOnlineStatus.Online : FriendOnlineStatus.Offline))
                .ToArray();
            return Answer.Ok(new OnlineStatusResponse(entries), entries.Count(e => e.onlineStatus == FriendOnlineStatus.Online) + " of " + entries.Length + " online");
        }

        private static Answer SendReport(MetaCall call)
        {
            var request = call.Data as SendReportRequest;
            if (request == null)
            {
                return Answer.Fail(Error.BadRequest, "no SendReportRequest");
            }

            long reportedId = request.ReceiverPlayerId.SerializeTo();
            var reported = call.State.FindById(reportedId);
            if (reported == null || reported == call.Player)
            {
                return Answer.Fail(reported == null ? Error.PlayerNotFound : Error.BadRequest, "report about pid " + reportedId);
            }

            reported.ReportsReceived.Add(new KeyValuePair<long, SendReportRequest>(call.Player.PlayerId, request));
            return Answer.Ok(null, reported + " reported for " + request.Reason + " in battle " + request.BattleId);
        }

        private static Answer SetExtraData(MetaCall call)
        {
            var request = call.Data as PlayerExtraData;
            if (request == null || !request.validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid PlayerExtraData");
            }

            call.Player.ExtraData = request;
            return Answer.Ok(null, request.ToString());
        }

        private static Answer GetPlayerDataForMerge(MetaCall call)
        {
            var request = call.Data as ObjectValueString;
            var other = request != null ? SocialBinding.FindForMerge(call.State, request.value) : null;
            if (other == null)
            {
                return Answer.Fail(Error.PlayerNotFound, "no account for merge text " + (request != null ? request.value : null));
            }

            return Answer.Ok(new PlayerDataForMerge(other.PlayerId, other.Name, 1, 0, other.Balance, Shared.CommonData.AccountType.GUEST), other.ToString());
        }

        private static Answer BuyLimitedOffer(MetaCall call)
        {
            var request = call.Data as AcceptOfferRequest;
            if (request == null || !request.Validate() || request.Price == null)
            {
                return Answer.Fail(Error.BadRequest, "no valid AcceptOfferRequest with a price");
            }

            var product = call.State.Catalogue.Find(request.OfferId);
            if (product == null)
            {
                return Answer.Fail(Error.PurchaseNotFound, "offer " + request.OfferId);
            }

            var price = product.Prices.FirstOrDefault(p => p.HardValue == request.Price.HardValue && p.SoftValue == request.Price.SoftValue
                && p.UncomValue == request.Price.UncomValue && p.RareValue == request.Price.RareValue);
            if (price == null)
            {
                return Answer.Fail(Error.PriceNotFound, "offer " + request.OfferId + " is not sold for " + ShopHandlers.Text(request.Price));
            }

            call.Data = new PurchaseProductRequest(product.Id, price.Id);
            var bought = ShopHandlers.PurchaseProduct(call);
            return bought.State != Error.Success ? bought : Answer.Ok(new RewardsResponse { BaseRewards = new RewardInfo[0] }, "offer: " + bought.Note);
        }
    }
}
