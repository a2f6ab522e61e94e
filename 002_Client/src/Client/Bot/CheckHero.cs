using Client.Battle;
using Cleint.Bot;
using Network.Client;

namespace Client.Bot
{
  internal class CheckHero : BaseBotMetaCommand, INetworkResponseListener
  {
    public CheckHero(BotClientContext context) : base(context)
    {
    }

    private void SendCheckHero()
    {
      mContext.Meta.SendQuery(Common.MetaGame.MetaCommand.Battle, (short) Common.MetaGame.BattleCommand.GetBattleState, null,
         this);
    }

    public override void ProcessCommand()
    {
      SendCheckHero();
    }
  }
}
