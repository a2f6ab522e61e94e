/*
 * One on-screen battle button: exposes its type, pressed state, direction and position, and takes
 * icon, enabled state, cooldown, status and end-of-battle changes.
 */
using Client.Battle;
using Geom2d;

namespace MobaUI
{
    public interface IJoystickButton
    {
        JoystickButtonType JoystickButtonType { get; }
        bool IsPressed { get; }

        void ChangeIcon(ushort iconId);
        float GetButtonDirection();
        Vector GetButtonPosition();
        void Enable();
        void Disable(string message);

        void SetCoolDown(float readiness, float coolDownTime);
        void SetUnderStatus();
        void ResetUnderStatus();

        void AfterCast();
        void Clear();
        void EndBattle();
    }
}
