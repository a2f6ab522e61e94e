/*
 * Overrides a button view's Enable so it reads and writes the button's interactable flag. It also
 * switches colors and, when DisableEffectsOnInactive is set, effects to match.
 */
using UnityEngine;

namespace UISystem
{
    public class UILockableButtonView : UIButtonView
    {
        public override bool Enable
        {
            get
            {
                Debug.LogError("постоянно спаммится");
                return button.interactable;
            }
            set
            {
                // The color and effect steps run on every assignment, even when interactable
                // already had that value. Both accessors also log at error level on each call.
                Debug.LogError("постоянно спаммится");
                if (button.interactable != value)
                {
                    button.interactable = value;
                }

                if (value)
                {
                    ApplyStartColor();
                }
                else
                {
                    ApplyLockedColor(false);
                }

                if (DisableEffectsOnInactive)
                {
                    if (value)
                    {
                        RefreshEffectsState();
                    }
                    else
                    {
                        OffEffects(false);
                    }
                }
            }
        }
    }
}
