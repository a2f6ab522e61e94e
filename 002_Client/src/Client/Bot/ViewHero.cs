/*
 * Bot command: while heroes are being picked for a battle, shows the team which hero the bot
 * looks at (the first hero it knows), then calls back.
 */
using System;
using System.Linq;
using Meta.Client.Network;
using Shared.Protocol;
using MetaGame;

namespace Client.Bot
{
    class ViewHero : BaseBotMetaCommand, INetworkResponseListener
    {
        private readonly Action mCallback;

        public ViewHero(BotClientContext context, Action callback)
            : base(context)
        {
            mCallback = callback;
        }

        public override void ProcessCommand()
        {
            short heroId = mContext.Descriptions.UnitDescriptions.Keys.DefaultIfEmpty((short)1).Min();
            mContext.Meta.SendQuery(MetaCommand.Battle, (byte)BattleSubCommand.ViewHero, new ViewHeroRequest(heroId), this).ResponseHandler((ClientMessage msg) =>
            {
                LogResponse("ViewHero status={0}; pid={1}", msg, mContext);
                if (mCallback != null)
                    mCallback();
            });
        }
    }
}
