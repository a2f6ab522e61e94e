/*
 * Skill button for a blob skills panel that counts as pressed while the pointer hovers over it:
 * entering tells the panel, and leaving cancels. Init must set the panel before any pointer event
 * arrives.
 */
using MobaUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Control
{
    public class BlobJoystickButton : JoystickButton, IPointerEnterHandler, IPointerExitHandler
    {
        private BlobSkillsPanel _panel;

        public void Init(BlobSkillsPanel panel)
        {
            _panel = panel;
        }

        public override float GetButtonDirection()
        {
            return 0;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_isDisabled || _isCoolDown) 
                return;

            _panel.SetPressedButton(this);
            IsPressed = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // A leave with no accepted entry is ignored, so the panel only gets cancels for
            // presses it was told about.
            if (!IsPressed) 
                return;

            IsPressed = false;
            _panel.CancelPressButton(this);
        }
    }
}
