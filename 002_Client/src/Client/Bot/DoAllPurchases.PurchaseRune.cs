/*
 * Buys one hero's runes from a product list. PurchaseRunes scans for rune products whose HeroID
 * equals the requested hero and queues a PurchaseRune task for each on the context's task queue.
 * The delay is the product's index in seconds, not the number of matches, so matches at indexes 2
 * and 7 run at 2 s and 7 s. Each PurchaseRune sends one purchase when meta is connected.
 * AlreadyPurchased, OverPurchaseDenied and Success all report the hero and rune ids through the
 * callback; other states report nothing.
 */
using System.Linq;
using MetaGame;
using Meta.Client.Network;
using Shared;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using Shared.Protocol;
using UnityEngine;

namespace Client.Bot
{
  internal partial class DoAllPurchases
  {
    #region Class Definitions

    private class PurchaseRune : BaseBotMetaCommand, INetworkResponseListener
    {
      #region Fields

      private const string LOG_PREFIX = "[PURCHASE 1RUNE]";
      private readonly PurchaseProductRequest mRequest;

      private readonly System.Action<short, byte> mOnRunePurchased;

      private readonly short mHeroId;
      private readonly byte mRuneId;

      #endregion

      #region Constructors and Destructors

      public PurchaseRune(BotClientContext context, PurchaseProductRequest req, short heroId, byte runeId,
                          System.Action<short, byte> onRunePurchased)
         : base(context)
      {
        mRequest = req;
        mOnRunePurchased = onRunePurchased;
        mHeroId = heroId;
        mRuneId = runeId;
      }

      #endregion

      #region Public Methods and Operators

      public override void ProcessCommand()
      {
        // When disconnected, the task returns without sending or retrying, and the callback for
        // this rune never runs.
        if (!mContext.Meta.Connected)
        {
          return;
        }

        mContext.Meta.SendQuery(
           MetaCommand.Purchases,
           (byte)PurchasesSubCommand.PurchaseProduct,
           mRequest,
           this)
           .ResponseHandler(
              response =>
              {
                #region Debug

                Debug.LogFormat("{0} HeroID: {1}; RuneID: {2}; Response: {3}",
                   LOG_PREFIX, mHeroId, mRuneId, response.ResponseState);

                #endregion
                // States not listed fall through without a callback or an error log beyond the
                // line above.
                switch (response.ResponseState)
                {
                  case Error.AlreadyPurchased:
                  case Error.OverPurchaseDenied:
                  case Error.Success:
                    ProcessInternal(mRuneId, true);
                    break;
                }
              });
      }

      #endregion

      #region Methods

      /// <summary>
      /// Always called with status true here; the hero id comes from the field, not a parameter.
      /// </summary>
      private void ProcessInternal(byte runeId, bool status)
      {
        if (status && mOnRunePurchased != null)
        {
          mOnRunePurchased(mHeroId, runeId);
        }
      }

      #endregion
    }

    public class PurchaseRunes : BaseBotMetaCommand
    {
      #region Fields

      public const string LOG_PREFIX = "[PURCHASE RUNES]";
      private readonly Product[] _boxes;
      private readonly short _heroId;
      private readonly System.Action<short, byte> _onRunePurchased;

      #endregion

      #region Constructors and Destructors

      public PurchaseRunes(BotClientContext context, Product[] boxes, short heroId,
                           System.Action<short, byte> onRunePurchased)
         : base(context)
      {
        _boxes = boxes;
        _heroId = heroId;
        _onRunePurchased = onRunePurchased;
      }

      #endregion

      #region Public Methods and Operators

      public override void ProcessCommand()
      {
        // An empty or null array logs an error and queues nothing.
        if (_boxes == null || _boxes.Length == 0)
        {
          Debug.LogErrorFormat("{0} Array of boxes is empty", LOG_PREFIX);
          return;
        }

        for (int i = 0; i < _boxes.Length; ++i)
        {
          Product box = _boxes[i];
          Item firstOrDefault = box.Item;

          if (firstOrDefault == null
              || firstOrDefault.ItemType != Item.Type.Rune)
          {
            continue;
          }

          short heroId = firstOrDefault.ParamAs<short>("HeroID");
          // Read only to pass along; the hero id filter below decides whether the product is used.
          byte runeId = firstOrDefault.ParamAs<byte>("RuneID");

          if (heroId != _heroId)
          {
            continue;
          }

          // Uses the first price, so each matching product needs at least one price entry.
          var request = new PurchaseProductRequest(box.Id, box.Prices[0].Id);

          // Tasks run later through the queue rather than sending now, spacing requests by product
          // position.
          mContext.TaskQueue.AddTask(new PurchaseRune(mContext, request, heroId, runeId, _onRunePurchased), i * DeltaTime.OneSec);
        }
      }

      #endregion
    }

    #endregion
  }
}
