/*
 * Nested meta command that buys every RuneSet product belonging to one hero, using each product's
 * first price. All requests are sent in the same call, without the task-queue spacing used for
 * single runes. Success and OverPurchaseDenied report the hero id through the callback, so several
 * matching sets can invoke it several times. AlreadyPurchased and other states report nothing.
 */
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

    public class PurchaseRuneSets : BaseBotMetaCommand, INetworkResponseListener
    {
      #region Fields

      public const string LOG_PREFIX = "[PURCHASE RUNESET]";
      private readonly Product[] _boxes;
      private readonly short _heroId;
      private readonly System.Action<short> _onRuneSetPurchased;

      #endregion

      #region Constructors and Destructors

      public PurchaseRuneSets(BotClientContext context, Product[] products, short heroId,
                              System.Action<short> onRuneSetPurchased)
         : base(context)
      {
        _boxes = products;
        _heroId = heroId;
        _onRuneSetPurchased = onRuneSetPurchased;
      }

      #endregion

      #region Public Methods and Operators

      public override void ProcessCommand()
      {
        // An empty or null array logs an error and sends nothing.
        if (_boxes == null || _boxes.Length == 0)
        {
          Debug.LogErrorFormat("{0} Array of boxes is empty", LOG_PREFIX);
          return;
        }

        for (int i = 0; i < _boxes.Length; ++i)
        {
          Product box = _boxes[i];
          Item item = box.Item;

          if (item == null
              || item.ItemType != Item.Type.RuneSet)
          {
            continue;
          }

          short heroId = item.ParamAs<short>("HeroID");

          // Products for other heroes are skipped, so a list with no match for _heroId sends no
          // request and never calls back.
          if (heroId != _heroId)
          {
            continue;
          }

          var request = new PurchaseProductRequest(box.Id, box.Prices[0].Id);
          mContext.Meta.SendQuery(
             MetaCommand.Purchases,
             (byte)PurchasesSubCommand.PurchaseProduct,
             request,
             this)
             .ResponseHandler(
                response =>
                {
                  #region Debug

                  Debug.LogFormat("{0} HeroID: {1}; Response: {2}",
                     LOG_PREFIX, _heroId, response.ResponseState);

                  #endregion
                  // Unlike PurchaseRune, AlreadyPurchased is not treated as owned here.
                  switch (response.ResponseState)
                  {
                    case Error.Success:
                    case Error.OverPurchaseDenied:

                      if (_onRuneSetPurchased != null)
                      {
                        _onRuneSetPurchased(_heroId);
                      }

                      break;
                  }
                });
        }
      }

      #endregion
    }

    #endregion
  }
}
