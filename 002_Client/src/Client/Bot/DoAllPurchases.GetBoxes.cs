/*
 * Nested meta command that asks for every purchasable product. On an OK reply it logs the count
 * and passes the product array to the callback. On failure it only logs the state, so the callback
 * never runs and any step waiting on it does not continue.
 */
using Meta.Client.Network;
using Shared;
using static Shared.Meta.ItemMall;
using Shared.Protocol;
using UnityEngine;
using MetaGame;

namespace Client.Bot
{
  internal partial class DoAllPurchases
  {
    #region Class Definitions

    public class GetAllPurchaseBoxes : BaseBotMetaCommand, INetworkResponseListener
    {
      #region Fields

      private const string LOG_PREFIX = "[PURCHASE]";
      private readonly System.Action<Product[]> _callback;

      #endregion

      #region Constructors and Destructors

      public GetAllPurchaseBoxes(BotClientContext context, System.Action<Product[]> callback)
         : base(context)
      {
        _callback = callback;
      }

      #endregion

      #region Public Methods and Operators

      public override void ProcessCommand()
      {
        mContext.Meta.SendQuery(
           MetaCommand.Purchases,
           (byte)PurchasesSubCommand.GetAllProducts,
           null,
           this)
           .ResponseHandler(
              msg =>
              {
                if (!msg.IsOk)
                {
                  Debug.LogErrorFormat("{0} Error retrieving purchase boxes: {1}", LOG_PREFIX, msg.ResponseState);
                  return;
                }
                // The reply data must be an AllItemMallProductsResponse for this cast.
                var products = ((AllItemMallProductsResponse) msg.ResponseData).AllProducts.Products;
                Debug.LogFormat("{0} {1} purchase boxes for pid {2}", LOG_PREFIX, products.Length, mContext.PlayerID);
                _callback(products);
              });
      }

      #endregion
    }

    #endregion
  }
}
