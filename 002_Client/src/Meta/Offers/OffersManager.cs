/*
 * Listens for the server's triggered-offer pushes and raises SpecialOffersUpdated for each one,
 * and sends limited-offer purchase queries whose replies go to a success or a failure callback.
 */
using System;
using Meta.Client.Network;
using MetaGame;
using Shared.BinarySerializer;
using Shared.Protocol.Offers;
using Shared.Protocol.Rewards;

namespace Meta.Offers {
  public class OffersManager : Meta.MetaContext.MetaService, INetworkResponseListener {
    /// <summary>
    /// Raised with no arguments; the error and data of the pushed message are discarded, so
    /// subscribers must fetch any offer state themselves.
    /// </summary>
    public event Action SpecialOffersUpdated;

    public override void Activate(IMetaNetwork metaNetwork) {
      base.Activate(metaNetwork);
      metaNetwork.CommandHandler.RegisterLocalCommandHandler(
        (MetaCommand)Protocol.Command.SPECIAL_OFFER,
        (byte)Protocol.dToC.TRIGGERED_OFFERS_INFO,
        this,
        delegate(Error _,IDataStruct __) {
          // The event is null while nobody is subscribed, so the check avoids invoking a null
          // delegate.
          if (SpecialOffersUpdated != null) {
            SpecialOffersUpdated();
          }
        }
      );
    }

    public void BuyLimitedOfferInGame(long limitedOfferId, Shared.Meta.Currencies productCurrencies, Action<RewardsResponse> onSuccess, Action<MetaGame.Error> onFailed) {
      // The purchase goes out under the GACHA command, not SPECIAL_OFFER. Both callbacks are
      // invoked without a null check, so callers must pass both.
      _metaNetwork.SendQuery((MetaGame.MetaCommand)Protocol.Command.GACHA, (byte)Protocol.cToD.BUY_LIMITED_OFFER, new AcceptOfferRequest(limitedOfferId, productCurrencies), (INetworkResponseListener)this).ResponseHandler(delegate(ClientMessage response) {
        if (response.IsOk) {
          // The "as" cast yields null if the response data is not a RewardsResponse.
          onSuccess(response.ResponseData as RewardsResponse);
        } else {
          onFailed(response.ResponseState);
        }
      });
    }
  }
}
