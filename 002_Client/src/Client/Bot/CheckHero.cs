/*
 * Meta command that sends a Battle GetBattleState query with no payload and no response handler
 * attached.
 */
using Client.Battle;
using Cleint.Bot;
using Meta.Client.Network;
using MetaGame;

namespace Client.Bot
{
  internal class CheckHero : BaseBotMetaCommand, INetworkResponseListener
  {
    public CheckHero(BotClientContext context) : base(context)
    {
    }

    private void SendCheckHero()
    {
      mContext.Meta.SendQuery(MetaCommand.Battle, (byte)BattleSubCommand.GetBattleState, null,
         this);
    }

    public override void ProcessCommand()
    {
      SendCheckHero();
    }
  }
}
