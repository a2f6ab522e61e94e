/*
 * Bit flags, combinable with OR, choosing which player fields are attached to a sent event.
 */
using System;

namespace Services.Statistic
{
    [Flags]
    public enum StatisticExtraDataFlags : byte
    {
        None = 0,
        PlayerId  = 1,
        PlayerName= 2,
        PlayerLevel = 1 << 5,
        SessionOrderId = 1 << 6
    }
}
