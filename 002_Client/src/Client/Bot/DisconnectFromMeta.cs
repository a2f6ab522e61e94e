/*
 * Meta command that stops the bot's meta connection and then, if a callback was given, hands it
 * the context so the caller can continue.
 */
using Meta.Client.Network;
using Shared;
using Shared.Protocol;
using UnityEngine;

namespace Client.Bot
{
  internal class DisconnectFromMeta : BaseBotMetaCommand
  {
    public delegate void OnMetaDisconnected(BotClientContext context);

    private readonly OnMetaDisconnected mCallback;

    public DisconnectFromMeta(BotClientContext context, OnMetaDisconnected callback) : base(context)
    {
      mCallback = callback;
    }

    private void Disconnect()
    {
      Log.i("Disconnecting from meta. pid {0}", mContext.PlayerID);
      mContext.Meta.Stop();
    }

    public override void ProcessCommand()
    {
      Disconnect();

      // The callback runs right after Stop is called, without waiting for any disconnect event.
      if (mCallback != null)
      {
        mCallback(mContext);
      }
    }
  }
}
