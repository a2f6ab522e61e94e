/*
 * The player's input to the unit they control: the move stick, the ability and attack buttons,
 * the target the player picked, auto-attack, and the player's activity (AFK). The battle hands it
 * to its listener (IBattleEventListener.UpdateUserInputHandler) when the player gets a unit to
 * control, and null when the player loses it.
 */
using System;
using Geom2d;
using Shared.Battle;
using static Shared.Battle.Common;

namespace Client.Battle
{
    public interface IUserInputHandler
    {
        /// <summary>
        /// When the player last moved or pressed a button.
        /// </summary>
        DateTime LastActivityTime { get; }

        void AfkStateChange(AfkState afkState);

        bool AvoidCollisions { get; set; }

        /// <summary>
        /// The stick: a direction on the battle plane and how far it is pushed, 0 to 1.
        /// </summary>
        void Move(Vector moveDirection, float movePower);

        /// <summary>
        /// castSend is called once the cast has gone to the server.
        /// </summary>
        AbilityActionResult AbilityAction(JoystickButtonEventArgs arg, Action<JoystickButtonType, ITargetSelector> castSend);

        AbilityActionResult AttackAction(DefaultAttackButtonEventArgs args);

        void SetStrongTarget(IUnit target);

        void SetTargetListener(ITargetListener targetListener);

        void SetUserInputHandlerConfig(UserInputConfig config);

        void EnableAutoattack(bool value);

        void StartAutoattacking(bool value);
    }
}
