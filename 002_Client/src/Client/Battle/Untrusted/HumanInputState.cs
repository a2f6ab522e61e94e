using System;
using Client.Battle;
using Client.Battle.Untrusted;
using Shared.Battle.Common.ControlCommands;
using UnityEngine;

namespace Client.Battle.Untrusted
{
    /// <summary>
    /// End is the zero value, so a default-initialized state reads as the player being dead.
    /// </summary>
    public enum HumanInputState
    {
        /// <summary> игрок мертв </summary>
        End = 0,
        /// <summary> игрок в покое </summary>
        Idle,
        /// <summary> игрок двигается </summary>
        Moving,
        /// <summary> игрок что-то наколдовал </summary>
        Action,
    }
}
