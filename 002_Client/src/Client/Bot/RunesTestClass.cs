/*
 * Runs one rune-set update for the stored hero: it builds an UpdateRuneSet command with the fixed
 * arguments 3 and 5 and calls its ProcessCommand directly instead of queuing it. When that command
 * calls back, this class calls its own callback.
 */
using MetaGame;

using Meta.Client.Network;
using Network;

using Shared.Protocol;

namespace Client.Bot
{
    class RunesTestClass : BaseBotMetaCommand 
    {
        public delegate void OnRuneTestClassDelegate();
        private short mHeroId;
        private OnRuneTestClassDelegate mCallback;

        public RunesTestClass(BotClientContext context, short heroId, OnRuneTestClassDelegate callback)
            : base(context)
        {
            mHeroId = heroId;
            mCallback = callback;
        }

        private void TestUpdateRuneSet(UpdateRuneSet.SetOrUpdateRuneSetCallback callback)
        {
            Log.i("Try to TestSetOrUpdateRuneSet for player {0} hero {1}", mContext.PlayerID, mHeroId);
            var c = new UpdateRuneSet(mContext, mHeroId, 3, 5, callback);
            c.ProcessCommand();
        }

        public override void ProcessCommand()
        {
            TestUpdateRuneSet(() =>
            {
                // Called without a null check, so a callback must be supplied to the constructor.
                mCallback();
            });
        }
    }

}
