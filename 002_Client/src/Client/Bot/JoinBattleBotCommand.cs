/*
 * Lets a JoinBattle flow be started from the task queue: running the command builds a JoinBattle,
 * whose constructor registers the battle handlers and sends the join request, so the local
 * reference is not needed afterwards.
 */
using Meta.Client.Network;
using Network;
using Shared.Protocol;
using MetaGame;
using static Log;
using Shared.BinarySerializer;
using Shared;
using Shared.CommonData;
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
