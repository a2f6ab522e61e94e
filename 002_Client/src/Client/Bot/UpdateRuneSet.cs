/*
 * Bot command: saves one rune set of a hero (named after its id, holding the runes 1 to the given
 * count) and calls back when the server accepted it.
 */
using Meta.Client.Network;
using Shared.Protocol;
using MetaGame;

namespace Client.Bot
{
    /// <summary>
    /// The command sends one request and does its work in the response handler; the callback is
    /// optional.
    /// </summary>
    class UpdateRuneSet : BaseBotMetaCommand, INetworkResponseListener
    {
        public delegate void SetOrUpdateRuneSetCallback();

        private readonly short mHeroId;
        private readonly short mRuneSetId;
        private readonly int mRunesCount;
        private readonly SetOrUpdateRuneSetCallback mCallback;

        public UpdateRuneSet(BotClientContext context, short heroId, short runeSetId, int runesCount, SetOrUpdateRuneSetCallback callback)
            : base(context)
        {
            mHeroId = heroId;
            mRuneSetId = runeSetId;
            mRunesCount = runesCount;
            mCallback = callback;
        }

        public override void ProcessCommand()
        {
            // The rune ids are 1 to the count, in order; for example, a count of 3 gives {1, 2,
            // 3}. A count of 0 gives an empty set.
            var runes = new byte[mRunesCount];
            for (int i = 0; i < runes.Length; ++i)
                runes[i] = (byte)(i + 1);
            // The set is named after its id; for example, set 2 becomes "BotSet2". The final
            // argument is always false.
            var request = new UpdateRuneSetRequest(mHeroId, mRuneSetId, string.Format("BotSet{0}", mRuneSetId), runes, false);
            mContext.Meta.SendQuery(MetaCommand.Runes, (byte)RunesSubCommand.UpdateRuneSet, request, this).ResponseHandler((ClientMessage msg) =>
            {
                // The callback runs only when LogResponse returns true and a callback was given.
                if (LogResponse("UpdateRuneSet status={0}; pid={1}", msg, mContext) && mCallback != null)
                    mCallback();
            });
        }
    }
}
