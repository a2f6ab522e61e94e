/*
 * A chat channel with a settable maximum and current capacity, and an event for capacity updates.
 */
using System;

namespace Client.Core
{
    public interface IChatChannelWithCapacity : IChatChannel
    {
        int MaxCapacity { get; set; }
        int CurrentCapacity { get; set; }
        event Action ChannelCapacityUpdated;
    }
}
