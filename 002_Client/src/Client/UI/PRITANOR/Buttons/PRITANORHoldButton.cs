/*
 * Adds press and release events to the base button, raised whenever the pressed state computed by
 * the base class flips.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Client.UI.PRITANOR.Buttons
{
	public class PRITANORHoldButton : PRITANORButton
	{
		/// <summary>
		/// Starting with an empty delegate means both events can be invoked without a null check.
		/// </summary>
		protected ButtonClickedEvent m_OnPress = delegate
		{
		};

		protected ButtonClickedEvent m_OnRelease = delegate
		{
		};

		public event ButtonClickedEvent OnPress
		{
			add
			{
				if (!m_OnPress.Contains(value))
				{
					m_OnPress = (ButtonClickedEvent)Delegate.Combine(m_OnPress, value);
				}
			}
			remove
			{
				m_OnPress = (ButtonClickedEvent)Delegate.Remove(m_OnPress, value);
			}
		}

		public event ButtonClickedEvent OnRelease
		{
			add
			{
				if (!m_OnRelease.Contains(value))
				{
					m_OnRelease = (ButtonClickedEvent)Delegate.Combine(m_OnRelease, value);
				}
			}
			remove
			{
				m_OnRelease = (ButtonClickedEvent)Delegate.Remove(m_OnRelease, value);
			}
		}

		protected override void CalculatePressed()
		{
			// The pressed state is captured before the base recalculates it, so only a real
			// transition fires an event and repeated recalculations while held raise OnPress once.
			bool pressed = m_Pressed;
			base.CalculatePressed();
			if (m_Pressed != pressed)
			{
				if (m_Pressed)
				{
					this.m_OnPress(this);
				}
				else
				{
					this.m_OnRelease(this);
				}
			}
		}
	}
}
