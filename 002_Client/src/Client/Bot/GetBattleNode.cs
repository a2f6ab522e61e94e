using Network.Client;
using Network;
using Shared.Protocol;
using Common.MetaGame;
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
            mContext.Meta.SendQuery(MetaCommand.Battle, (ushort)BattleCommand.GetBattleNode, null, this).ResponseHandler((ClientMessage msg) =>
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
