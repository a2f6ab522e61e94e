/*
 * Implements IResponseWaiter with no visible effect: Show, Clear and SilentMode are ignored, Hide
 * and ProcessWaiters always return true, and waiter names are empty strings.
 */
using System;
using MetaGame;

namespace Meta.Client.Network
{
    public class DummyResponseWaiter : IResponseWaiter
    {
        public DummyResponseWaiter()
        {}

        void IResponseWaiter.Show(string request, string message, double timeout, Action timeoutHandler) { }

        bool IResponseWaiter.Hide(string request) 
        {
            return true;
        }

        string IResponseWaiter.GetMessageWaiterName(MetaCommand command, byte subCommand, Int32 requestId)
        {
            return string.Empty;
        }

        bool IResponseWaiter.SilentMode { set { } }

        void IResponseWaiter.Clear()
        {}

        bool IResponseWaiter.ProcessWaiters()
        {
            return true;
        }
    }
}
