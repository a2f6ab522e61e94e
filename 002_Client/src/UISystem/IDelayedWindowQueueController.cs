/*
 * Queues a window controller to show later under given show conditions, on a window layer and tied
 * to a target core loop state.
 */
using Client.CoreLoop;

namespace UISystem
{
    public interface IDelayedWindowQueueController
    {
        void AddWindow(
            BaseWindowController           windowController,
            BaseWindowQueueShowConditions  condition,
            Constants.WindowsLayer         layer,
            CoreLoopState                  targetState);
    }
}
