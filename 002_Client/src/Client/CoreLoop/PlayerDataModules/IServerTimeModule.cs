/*
 * Exposes a bindable server time offset and a request to refresh it.
 */
using System;

namespace Client.CoreLoop.PlayerDataModules
{
    public interface IServerTimeModule
    {
        IReadOnlyBindType<TimeSpan> ServerTimeDelta { get; }
        void RequestServerTime();
    }
}
