using Network.Client;
using Shared;
using Shared.Battle;
using Shared.Protocol;
using UnityEngine;
using UnityEngine.Assertions;

namespace Client.Bot
{
  class AcceptTeam : BaseBotMetaCommand, INetworkResponseListener
  {

    public AcceptTeam(BotClientContext context): base(context)
    {  
    }

    private void SendAcceptTeam()
    {
        mContext.Meta.SendQuery(Common.MetaGame.MetaCommand.Battle, (short)Common.MetaGame.BattleCommand.AcceptTeam, null, this)
         .ResponseHandler(
            msg =>
            {
              LogResponse("AcceptTeam status={0}; pid={1}", msg, mContext);
            });
    }

    public override void ProcessCommand()
    {
      SendAcceptTeam();
    }
  }
}
