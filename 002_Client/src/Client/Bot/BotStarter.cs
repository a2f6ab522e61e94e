/*
 * Bot-facing contracts: a store of named context values, a queue that schedules meta commands
 * after a time offset, and a source for the current input handler and active unit.
 */
using System.Numerics;
using Client.Battle;
using Client.Bot;
using Shared;
using Shared.Battle;
using static Shared.Battle.Common;
using Shared.BinarySerializer;
using Shared.Constants;
using Shared.Protocol;
using Shared.Utils;
using Shared.Meta;
using UnityEngine;

namespace Client.Bot
{
    public interface IContextVariables
    {
        void SetVar(string var, object value);
        /// <summary>
        /// Values come back as object, so callers cast to the type they stored.
        /// </summary>
        object GetVar(string var);
    }

    public interface IBotTaskQueue
    {
        void AddTask(BaseBotMetaCommand cmd, DeltaTime offset = default(DeltaTime));
    }

    public interface IUserInputHandlerProvider
    {
        IUserInputHandler UserInputHandler { get; }
        IUnit ActiveUnit { get; }
    }
}
