/*
 * Battle input contract. Movement is given as a direction and a power with a move event, and there
 * are button, attack and screen-tap events. Per-button calls set cooldowns, enable or disable
 * ability buttons, and mark cast or end-of-battle states.
 */
using UnityEngine;
using Client.Battle;
using System;

namespace Control
{
	public interface IJoystick
	{
		float MoveDirection { get; }
		float MovePower { get; }
        event Action<float, float> MoveEvent;
        event Action<JoystickButtonEventArgs> JoystickButtonEvent;
        event Action<DefaultAttackButtonEventArgs> AttackEvent;
        event Action<Vector2> ScreenTapEvent;
        float CommandButtonDirection(JoystickButtonType buttonType);
		/// <summary>
		/// Takes the readiness value together with the full cooldown time.
		/// </summary>
		void SetButtonCooldown (JoystickButtonType buttonType, float readinness, float coolDownTime);
		void DisableAbilityButton(JoystickButtonType buttonType, string message);
		void EnableAbilityButton(JoystickButtonType buttonType);
		void DisableJoystick(bool isDisable);
		void CantCast(JoystickButtonType buttonType);
		void ResetButtonUnderStatus(JoystickButtonType buttonType);
		void SetAfterCast(JoystickButtonType buttonType);

		void SetEndBattle(JoystickButtonType buttonType);
		void Reset();
	}
}
