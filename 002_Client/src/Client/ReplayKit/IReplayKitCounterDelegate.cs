/*
 * Notified when a counter fires.
 */
namespace Client.ReplayKit
{
    public interface IReplayKitCounterDelegate
    {
        void CounterFired();
    }
}
