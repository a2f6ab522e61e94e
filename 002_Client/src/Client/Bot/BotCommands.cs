/*
 * Base types for bot commands. Meta commands hold the bot's client context and implement
 * ProcessCommand, and may run only while the meta connection is up. Battle commands hold a
 * BattleNest instead.
 */
using Client.Battle;
using Network;
using Meta.Client.Network;
using Network.Core;
using Shared;
using Shared.Battle;
using Shared.Protocol;
using UnityEngine;

namespace Client.Bot
{
  #region Commands

  public abstract class BaseBotCommand
  {
  }

  public abstract class BaseBotMetaCommand : BaseBotCommand
  {
    protected BotClientContext mContext;

    public abstract void ProcessCommand();

    /// <summary>
    /// The message must take {0} for the response state and {1} for the player id. The method
    /// returns true only for an OK reply and logs other replies as errors.
    /// </summary>
    protected static bool LogResponse(string message, ClientMessage cm, BotClientContext context)
    {
      if (cm.IsOk)
      {
        Debug.LogFormat(message, cm.ResponseState, context.PlayerID);
        return true;
      }
      else
      {
        Debug.LogErrorFormat(message, cm.ResponseState, context.PlayerID);
      }

      return false;
    }

    protected BaseBotMetaCommand(BotClientContext context)
    {
      mContext = context;
    }

    /// <summary>
    /// Reports whether the context's meta connection is currently connected.
    /// </summary>
    public bool CanProcess()
    {
      return mContext.Meta.Connected;
    }
  }

  public abstract class BaseBotBattleCommand : BaseBotCommand
  {
    private readonly BattleNest mBattleNetwork;

    protected BaseBotBattleCommand(BattleNest network)
    {
      mBattleNetwork = network;
    }
  }

  #endregion
}
