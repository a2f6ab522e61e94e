/*
 * Outer partial class for the purchase commands. It only stores a completion callback; its own
 * ProcessCommand body is empty, and the purchase steps live in the nested command classes.
 */
using MetaGame;
using Meta.Client.Network;
using Shared;
using static Shared.Meta.ItemMall;
using Shared.Protocol;
using UnityEngine;

namespace Client.Bot
{
  internal partial class DoAllPurchases : BaseBotMetaCommand, INetworkResponseListener
  {
    #region Fields

    private System.Action _onDoneCallback;

    #endregion

    #region Constructors and Destructors

    public DoAllPurchases(BotClientContext context, System.Action onDoneCallback)
       : base(context)
    {
      _onDoneCallback = onDoneCallback;
    }

    #endregion

    #region Public Methods and Operators

    public override void ProcessCommand()
    {
    }

    #endregion
  }
}
