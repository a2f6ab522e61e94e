/*
 * Bot-facing contracts: a store of named context values, a queue that schedules meta commands
 * after a time offset, and a source for the current input handler and active unit.
 */
using System.Numerics;
using Client.Battle;
using Client.Bot;
using Client.CoreLoop;
using Client.UI;
using I2.Loc;
using Shared;
using Core.GameLoop;
using Core.GameLoop.States;
using Shared.Battle;
using Shared.Battle.Common;
using Shared.Battle.Orders;
using Shared.Battle.View;
using Shared.BinarySerializer;
using Shared.Constants;
using Shared.Protocol;
using Shared.Protocol.Broadcasts;
using Shared.Types;
using Shared.Utils;
using Shared.Meta;
using UnityEngine;
using Log = Client.Utils.Log;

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
        void AddTask(BaseBotMetaCommand cmd, DeltaTime offset);
    }

    public interface IUserInputHandlerProvider
    {
        IUserInputHandler UserInputHandler { get; }
        IUnit ActiveUnit { get; }
    }
}
