using Network.Client;
using Shared;
using Shared.Meta.ItemMall;
using Shared.Protocol;
using UnityEngine;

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
           Common.MetaGame.MetaCommand.ItemMall,
           (short) Common.MetaGame.ItemMallCommand.RequestAllMallProducts,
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
              });
      }

      #endregion
    }

    #endregion
  }
}
