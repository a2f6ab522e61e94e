/*
 * Turns the button into a toggle: each press while active and interactable flips Selected, reports
 * the new state through OnChanged, then runs the base press.
 */
using Client.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Client.UI.PRITANOR.Buttons
{
	public class PRITANORToggleButton : PRITANORButton
	{
		public delegate void PRITANORToggleButtonChangedEventHandler(PRITANORToggleButton button, bool isSelected);

		private event PRITANORToggleButtonChangedEventHandler onChanged;

		public event PRITANORToggleButtonChangedEventHandler OnChanged
		{
			add
			{
				// Removing before adding leaves one copy of the handler however often it is
				// subscribed.
				onChanged -= value;
				onChanged += value;
			}
			remove
			{
				onChanged -= value;
			}
		}

		public void RemoveAllOnChangedListeners()
		{
			this.onChanged = null;
		}

		protected override void Press()
		{
			if (IsActive() && IsInteractable())
			{
				Selected = !Selected;
				if (this.onChanged != null)
				{
					this.onChanged(this, Selected);
				}
				base.Press();
			}
		}

		public override bool IsInteractable()
		{
			// Interactability depends only on the group flag and the button's own flag.
			return m_GroupsAllowInteraction && m_Interactable;
		}

		protected override PRITANORButtonState GetCorrespondingImageState(PRITANORButtonState state)
		{
			// Pressed and disabled states show the pressed image while selected and the normal
			// image otherwise, so the visual follows the toggle state.
			if (state == PRITANORButtonState.Pressed || state == PRITANORButtonState.Disabled)
			{
				return (!IsSelected()) ? PRITANORButtonState.Normal : PRITANORButtonState.Pressed;
			}
			return state;
		}
	}
}
