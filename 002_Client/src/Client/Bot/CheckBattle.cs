/*
 * Meta command that queries the battle state and logs the reply status with the bot's player id.
 */
using Meta.Client.Network;
using MetaGame;
namespace Client.Bot
{
  internal class CheckBattle: BaseBotMetaCommand, INetworkResponseListener
  {

    public CheckBattle(BotClientContext context): base(context)
    {  
    }

    private void SendCheckBattle()
    {
      mContext.Meta.SendQuery(MetaCommand.Battle, (byte)BattleSubCommand.GetBattleState, null, this)
         .ResponseHandler(
            msg =>
            {
              // A failed status is logged at error level by LogResponse.
              LogResponse("CheckBattle: Send GetBattleState: status: {0}, pid: {1}", msg, mContext);
            });
    }

    public override void ProcessCommand()
    {
      SendCheckBattle();
    }
    
  }
}
