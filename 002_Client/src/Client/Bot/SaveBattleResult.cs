/*
 * Reports a fixed async PvP battle result under the Battle command's SaveBattleResult subcommand
 * and only logs the reply. The result lists three heroes, with description ids 1, 2 and 3, all
 * marked Win, and passes a third argument of 0.
 */
using Meta.Client.Network;
using Network;
using Shared.Protocol;
using MetaGame;
using Shared.Meta;

namespace Client.Bot
{
    class SaveBattleResult : BaseBotMetaCommand, INetworkResponseListener
    {
        public SaveBattleResult(BotClientContext context)
            : base(context)
        {
        }

        public override void ProcessCommand()
        {
            var resultPlayer = new BattlePlayerResult[]
            {
                new BattlePlayerResult() {HeroDescriptionId = 1, ResultType = BattleResultType.Win},
                new BattlePlayerResult() {HeroDescriptionId = 2, ResultType = BattleResultType.Win},
                new BattlePlayerResult() {HeroDescriptionId = 3, ResultType = BattleResultType.Win}
            };

            var request = new SaveAsyncBattleResultRequest(BattleType.AsyncPVP, resultPlayer, 0);
            // A failed Validate only logs an error; the request is still sent.
            if (!request.Validate())
            {
                Log.e("SaveBattleResultRequest not validated");
            }

            mContext.Meta.SendQuery(MetaCommand.Battle, (byte)BattleSubCommand.SaveBattleResult, request, this)
                .ResponseHandler((response) =>
                {
                    LogResponse("SaveBattleResult", response, mContext);
                });
        }
    }
}
