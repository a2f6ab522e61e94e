/*
 * Shows the player that a request waits for the server, per named request, and reports requests
 * that waited past their timeout.
 */
using System;
using MetaGame;

namespace Meta.Client.Network
{
    public interface IResponseWaiter
    {
        /// <summary>
        /// With silent mode nothing is shown; set it before sending.
        /// </summary>
        bool SilentMode { set; }

        void Show(string request, string message, double timeout, Action timeoutHandler);

        bool Hide(string request);

        string GetMessageWaiterName(MetaCommand command, byte subCommand, int requestId);

        /// <summary>
        /// Runs the timeout handlers of expired waits; true when a wait expired.
        /// </summary>
        bool ProcessWaiters();

        void Clear();
    }
}
