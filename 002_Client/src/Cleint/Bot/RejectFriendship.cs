/*
 * Asks the server to reject an incoming friendship request from one player by sending that
 * player's id as an ObjectValueLong under the Player command's RejectFriendship subcommand; the
 * reply is only logged.
 */
using Meta.Client.Network;
using Network;
using Shared.Protocol;
using MetaGame;
using Shared.BinarySerializer;

namespace Cleint.Bot
{
    class RejectFriendship : Client.Bot.BaseBotMetaCommand, INetworkResponseListener
    {
        private long mPlayerId;

        public RejectFriendship(Client.Bot.BotClientContext context, long playerId) 
            : base(context)
        {
            mPlayerId = playerId;
        }

        public override void ProcessCommand()
        {
            var request = new ObjectValueLong(mPlayerId);
            mContext.Meta.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.RejectFriendship, request, this)
                .ResponseHandler((ClientMessage msg) =>
                {
                    // Logged under the PlayerFriendship label, with the target id appended after
                    // the reply's status and pid.
                    LogResponse("PlayerFriendship status={0}; pid={1}; to pid=" + mPlayerId, msg, mContext);
                });
        }
    }
}
