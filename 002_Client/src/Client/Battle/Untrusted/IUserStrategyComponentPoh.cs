/*
 * A strategy component that exposes its input handler and raises an event naming the unit whose
 * active strategy changed.
 */
using System;
using Shared.Battle.Common;

namespace Client.Battle.Untrusted
{
    public interface IUserStrategyComponentPoh : IUserStrategyComponent
    {
        IUserInputHandler InputHandler { get; }
        event Action<IUnitImplPoh> ActiveStrategyChangedFor;
    }
}
