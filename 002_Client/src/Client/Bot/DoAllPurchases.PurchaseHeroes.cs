/*
 * Nested meta command that tries to buy every hero product in the given array. Each match sends
 * its own purchase request with the product's first price. Success and OverPurchaseDenied both
 * count as owning the hero and report its id through the callback; any other state reports
 * nothing. _purchasingHeroes holds ids whose request is outstanding; it is locked because the send
 * loop and the response handlers both touch it.
 */
using System.Collections.Generic;
using System.Linq;
using MetaGame;
using Meta.Client.Network;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using Shared.Protocol;
using UnityEngine;

namespace Client.Bot
{
  internal partial class DoAllPurchases
  {
    #region Class Definitions

    public class PurchaseHeroes : BaseBotMetaCommand, INetworkResponseListener
    {
      #region Fields

      public const string LOG_PREFIX = "[PURCHASE HEROES]";
      private readonly Product[] _boxes;
      private readonly System.Action<short> _onHeroPurchased;
      private readonly HashSet<short> _purchasingHeroes = new HashSet<short>();

      #endregion

      #region Constructors and Destructors

      public PurchaseHeroes(BotClientContext context, Product[] boxes, System.Action<short> onHeroPurchased)
         : base(context)
      {
        _boxes = boxes;
        _onHeroPurchased = onHeroPurchased;
      }

      #endregion

      #region Public Methods and Operators

      public override void ProcessCommand()
      {
        if (_boxes == null || _boxes.Length == 0)
        {
          Log.e("{0} Array of boxes is empty", LOG_PREFIX);
          // No request is sent; this only removes id 0 from an empty set and invokes no callback.
          ProcessInternal(0, false);
        }
        else
        {
          for (var i = 0; i < _boxes.Length; ++i)
          {
            Product box = _boxes[i];
            Item item = box.Item;
            if (item == null
               || item.ItemType != Item.Type.Hero)
            {
              continue;
            }

            short heroId = item.ParamAs<short>("HeroID");
            lock (_purchasingHeroes)
            {
              // The set collapses duplicates: two products for hero 7 add one entry, and the first
              // reply for 7 removes it.
              _purchasingHeroes.Add(heroId);
            }

            // Uses the first price, so each hero product needs at least one price entry.
            var request = new PurchaseProductRequest(box.Id, box.Prices[0].Id);
            mContext.Meta.SendQuery(
               MetaCommand.Purchases,
               (byte)PurchasesSubCommand.PurchaseProduct,
               request,
               this)
               .ResponseHandler(response => OnResponse(heroId, response));
          }
        }
      }

      #endregion

      #region Methods

      private void OnResponse(short heroId, ClientMessage response)
      {
        Log.i("{0} HeroID: {1}; Response: {2}", LOG_PREFIX, heroId, response.ResponseState);
        switch (response.ResponseState)
        {
          case Error.Success:
          case Error.OverPurchaseDenied:
          {
            ProcessInternal(heroId, true);
            break;
          }

          default:
          {
            ProcessInternal(heroId, false);
            break;
          }
        }
      }

      /// <summary>
      /// Reports the hero only on success, and always removes its id from the outstanding set.
      /// </summary>
      private void ProcessInternal(short heroId, bool status)
      {
        if (status && _onHeroPurchased != null)
        {
          _onHeroPurchased(heroId);
        }

        lock (_purchasingHeroes)
        {
          _purchasingHeroes.Remove(heroId);
        }
      }

      #endregion
    }

    #endregion
  }
}
