/*
 * Raises an event carrying the user's new AfkState.
 */
using static Shared.Battle.Common;
using System;

namespace Client.Visual.Modules
{
    public interface IAfkModule
    {
        event Action<AfkState> OnUserActivityChange;
    }
}
