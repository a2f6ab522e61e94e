/*
 * Sends a Battle GetBattleNode query with no payload and logs its status. It also declares the
 * callback delegate type through which JoinBattle hands an AcceptBattleResponse to its caller.
 * JoinBattle registers its own GetBattleNode handler, which receives the reply data.
 */
using Meta.Client.Network;
using Network;
using Shared.Protocol;
using MetaGame;
using static Log;

namespace Client.Bot
{
    class GetBattleNode : BaseBotMetaCommand, INetworkResponseListener
    {
        public delegate void OnJoinBattleCallback(AcceptBattleResponse jr);

        public GetBattleNode(BotClientContext context)
            : base(context)
        {
        }

        private void SendGetBattleNode()
        {
            mContext.Meta.SendQuery(MetaCommand.Battle, (byte)BattleSubCommand.GetBattleNode, null, this).ResponseHandler((ClientMessage msg) =>
            {
                LogResponse("SendGetBattleNode status={0}; pid={1}", msg, mContext);
            });
        }

        public override void ProcessCommand()
        {
            SendGetBattleNode();
        }

    }
}
