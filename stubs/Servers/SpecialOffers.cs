/*
 * Stand-in game servers: the meta server's special offers. Each new player is made the catalogue's
 * special offers (Catalogue.cs, each lasting its hours); they are pushed to the player on the Offer
 * command as TRIGGERED_OFFERS_INFO (the offers not expired) when the session is acknowledged and
 * whenever they change. Offer/Accept (ACCEPT_SPECIAL_OFFER, sent once the store has been paid)
 * gives the offer's product as a purchase gives it (ShopHandlers.cs) and ends the offer; an offer
 * the player does not hold (accepted already, expired, unknown) is refused PurchaseNotFound, a
 * product the player may not get (a hero owned already) as the purchase refuses it.
 */
using System.Linq;

using MetaGame;
using Shared.Protocol.Offers;

namespace Servers
{
    public static class SpecialOffers
    {
        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Offer, (byte)OfferSubCommand.Accept, Accept);
        }

        /// <summary>The player's offers that have not expired.</summary>
        public static TriggeredOffersInfo Info(Account player)
        {
            long now = Shared.UnixTime.UnixTimeNow();
            return new TriggeredOffersInfo { Offers = player.SpecialOffers.Where(o => o.ExpireDate > now).ToArray() };
        }

        private static Answer Accept(MetaCall call)
        {
            var request = call.Data as AcceptOfferRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid AcceptOfferRequest");
            }

            var player = call.Player;
            var offer = Info(player).Offers.FirstOrDefault(o => o.OfferId == request.OfferId);
            if (offer == null)
            {
                return Answer.Fail(Error.PurchaseNotFound, "special offer " + request.OfferId);
            }

            OwnedHero hero;
            string what;
            var refused = ShopHandlers.CheckItem(player, offer.Product.Item, out hero, out what);
            if (refused != null)
            {
                return refused.Value;
            }

            hero = ShopHandlers.GiveItem(player, offer.Product.Item, hero);
            player.SpecialOffers.Remove(offer);
            ShopHandlers.PushContext(call, hero);
            call.Push(player, MetaCommand.Offer, (byte)Protocol.dToC.TRIGGERED_OFFERS_INFO, Info(player));
            return Answer.Ok(null, "special offer " + offer.OfferId + " (" + what + ")");
        }
    }
}
