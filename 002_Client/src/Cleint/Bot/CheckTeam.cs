/*
 * Meta command that sends a Battle GetBattleState query with no payload, registering itself as
 * listener and attaching no response handler.
 */
using Client.Bot;
using Meta.Client.Network;
using MetaGame;

namespace Cleint.Bot
{
  internal class CheckTeam : BaseBotMetaCommand, INetworkResponseListener
  {
    public CheckTeam(BotClientContext context) : base(context)
    {
    }

    private void SendCheckTeam()
    {
      mContext.Meta.SendQuery(MetaCommand.Battle,
         (byte)BattleSubCommand.GetBattleState, null, this);
    }

    public override void ProcessCommand()
    {
      SendCheckTeam();
    }
  }
}
