/*
 * Logic message requesting an AI policy refresh, with one flag saying whether all strategies are
 * paused. Construct sets the flag on a pooled instance, and Serialize writes only that flag, with
 * no base fields.
 */
using Shared.Pool;
using Shared.BinarySerializer;


namespace Shared.Battle.LogicMessages
{
    public sealed class RefreshAIPolicyMessage : LogicMessage
    {
        public static RefreshAIPolicyMessage Construct(bool pauseAllStrategies)
        {
            var result = ObjectPool<RefreshAIPolicyMessage>.Allocate();
            result.mPauseAllStrategies = pauseAllStrategies;

            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mPauseAllStrategies);
            return true;
        }

        private bool mPauseAllStrategies;
        public bool PauseAllStrategies
        {
            get {return mPauseAllStrategies;}
        }
    }
}
