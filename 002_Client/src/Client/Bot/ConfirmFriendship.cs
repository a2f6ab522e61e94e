/*
 * Confirms a pending friendship request from one player by sending its id as an ObjectValueLong
 * under the Player command's ConfirmFriendship subcommand and logging the reply.
 */
using Meta.Client.Network;
using Network;
using Shared.Protocol;
using MetaGame;
using Shared.BinarySerializer;

namespace Client.Bot
{
    class ConfirmFriendship : BaseBotMetaCommand, INetworkResponseListener
    {
        private long mPlayerId;

        public ConfirmFriendship(BotClientContext context, long playerId)
            : base(context)
        {
            mPlayerId = playerId;
        }

        public override void ProcessCommand()
        {
            // With no meta connection the command returns at once: nothing is sent, logged or
            // retried.
            if (!mContext.Meta.Connected)
                return;

            var request = new ObjectValueLong(mPlayerId);
            mContext.Meta.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.ConfirmFriendship, request, this)
                .ResponseHandler((ClientMessage msg) => 
                { 
                    LogResponse("ConfirmFriendship status={0}; pid={1}", msg, mContext); 
                });
        }
    }
}
