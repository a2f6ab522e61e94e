using Client.Bot;
using Network.Client;

namespace Cleint.Bot
{
  internal class CheckTeam : BaseBotMetaCommand, INetworkResponseListener
  {
    public CheckTeam(BotClientContext context) : base(context)
    {
    }

    private void SendCheckTeam()
    {
      mContext.Meta.SendQuery(Common.MetaGame.MetaCommand.Battle,
         (short) Common.MetaGame.BattleCommand.GetBattleState, null, this);
    }

    public override void ProcessCommand()
    {
      SendCheckTeam();
    }
  }
}
