/*
 * Attack button that reports every press and release to the shared mediator, then, only while
 * enabled, tracks its pressed state and shows the attack effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Control
{
    public class AttackButton : JoystickButton
    {
        [SerializeField] private GameObject _attackEffect;

        public override void OnPointerDown(PointerEventData eventData)
        {
            // The mediator is told before the disabled check, so it hears of presses even when the
            // button ignores them.
            _mediator.StartPressedAttackButton(true);

            if (_isDisabled)
            {
                return;
            }

            IsPressed = true;
            _attackEffect.SetActive(true);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // The mediator hears every release as it hears every press, even while disabled.
            _mediator.StartPressedAttackButton(false);

            if (_isDisabled)
            {
                return;
            }
            
            IsPressed = false;
        }
    }
}
