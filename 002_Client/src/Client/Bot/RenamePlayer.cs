using Network.Client;
using Network;
using Shared.Protocol;
using Common.MetaGame;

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
            Log.Log.i("Trying to rename player");
            var playerNameRequest = new PlayerNameRequest(string.Format("TestBot{0}", mContext.PlayerID));
            mContext.Meta.SendQuery(MetaCommand.Player, (ushort)PlayerCommand.SetName, playerNameRequest, this).ResponseHandler((ClientMessage msg) =>
            {
                Log.Log.i("PlayerRename; response = {0}", msg.ResponseState);
                if (msg.ResponseState == Error.Ok)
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
