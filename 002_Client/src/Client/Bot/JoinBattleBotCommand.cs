using Network.Client;
using Network;
using Shared.Protocol;
using Common.MetaGame;
using static Log;
using Shared.BinarySerializer;
using Shared;
using Shared.Common;
using Shared.Battle;

namespace Client.Bot
{
    class JoinBattleBotCommand : BaseBotMetaCommand
    {
        private GetBattleNode.OnJoinBattleCallback mCallback;

        public JoinBattleBotCommand(BotClientContext context, GetBattleNode.OnJoinBattleCallback callback)
            : base(context)
        {
            mCallback = callback;
        }

        public override void ProcessCommand()
        {
            var cmd = new JoinBattle(mContext, mCallback);
        }
    }
}
