/*
 * Support service contract: set up with Init, opens the support UI or an email client, takes
 * visitor info, and raises MessageReceived with an int. It is IDisposable, so its owner is
 * expected to dispose it.
 */
using System;

namespace Services.Support
{
    public interface ISupportService : IDisposable
    {
        void Init();
        void Open();
        void CheckTickets();
        void OpenEmailClient(string playerId, string buildVersion);
        void SetVisitorsInfo(string name, string email, string phoneNumber);
        event Action<int> MessageReceived;
    }
}
