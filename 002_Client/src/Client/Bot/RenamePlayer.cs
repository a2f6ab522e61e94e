/*
 * Renames the bot's player to TestBot followed by its player id (e.g. TestBot42 for id 42) through
 * the Player command's Rename subcommand. The done callback runs only when the reply is Success
 * and may be null; any other reply is just logged.
 */
using Meta.Client.Network;
using Network;
using Shared.Protocol;
using MetaGame;

namespace Client.Bot
{
    class RenamePlayer : BaseBotMetaCommand, INetworkResponseListener
    {
        public delegate void OnPlayerTestClassDelegate();
        private OnPlayerTestClassDelegate mOnDone;

        public RenamePlayer(BotClientContext context, OnPlayerTestClassDelegate onDone)
            : base(context)
        {
            mOnDone = onDone;
        }

        private void _RenamePlayer()
        {
            Log.i("Trying to rename player");
            var playerNameRequest = new PlayerNameRequest(string.Format("TestBot{0}", mContext.PlayerID));
            mContext.Meta.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.Rename, playerNameRequest, this).ResponseHandler((ClientMessage msg) =>
            {
                Log.i("PlayerRename; response = {0}", msg.ResponseState);
                if (msg.ResponseState == Error.Success)
                {
                    if (mOnDone != null) mOnDone();
                }
            });
        }

        public override void ProcessCommand()
        {
            _RenamePlayer();
        }
    }
}
