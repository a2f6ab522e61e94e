using System;

namespace Client.CoreLoop
{
    public interface IRewardInboxHandler
    {
        /// <summary>
        /// Activate and Deactivate bracket the period when the inbox is in use.
        /// </summary>
        void Activate();
        void Deactivate();

        /// <summary>
        /// Collect all rewards from server, then call callback.
        /// </summary>
        /// <param name="onComplete"></param>
        void CollectAllRewards(Action onComplete);
    }
}
