/*
 * Meta command that sends the Battle AcceptTeam query with no payload and logs the reply's state
 * with the bot's player id.
 */
using Meta.Client.Network;
using Shared;
using Shared.Battle;
using Shared.Protocol;
using UnityEngine;
using UnityEngine.Assertions;
using MetaGame;

namespace Client.Bot
{
  class AcceptTeam : BaseBotMetaCommand, INetworkResponseListener
  {

    public AcceptTeam(BotClientContext context): base(context)
    {  
    }

    private void SendAcceptTeam()
    {
        mContext.Meta.SendQuery(MetaCommand.Battle, (byte)BattleSubCommand.AcceptTeam, null, this)
         .ResponseHandler(
            msg =>
            {
              // LogResponse logs at error level when the reply is not OK.
              LogResponse("AcceptTeam status={0}; pid={1}", msg, mContext);
            });
    }

    public override void ProcessCommand()
    {
      SendAcceptTeam();
    }
  }
}
