/*
 * Makes a set of buttons behave as tabs, marking only the button at the stored index as selected.
 * A click is mapped to the button's array position and written to SelectedIndex. The setter asks
 * every CanChange handler and, only if all agree, stores the index, refreshes each button's
 * Selected flag and raises OnChanged. SetButtons destroys the previous buttons and adopts new
 * ones. OnEnable and OnDisable attach and detach the click handlers, so a disabled group ignores
 * clicks.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI.PRITANOR.Buttons
{
	public class PRITANORButtonGroup : MonoBehaviour
	{
		public delegate void ButtonGroupChangedEvent(int index);

		public delegate bool ButtonGroupCanChangeEvent(int currIndex, int nextIndex);

		[SerializeField]
		private PRITANORButton[] _buttons;

		[SerializeField]
		private int _selectedButtonIndex;

		/// <summary>
		/// Starting with an always-true handler lets the setter call GetInvocationList without a
		/// null check; with no other handlers, every change is allowed.
		/// </summary>
		private ButtonGroupCanChangeEvent _canChange = (int a, int b) => true;

		private event ButtonGroupChangedEvent _onChanged;

		public event ButtonGroupChangedEvent OnChanged
		{
			add
			{
				// A handler is added only when Contains reports it absent, so subscribing the same
				// method twice is meant to leave one entry.
				if (!_onChanged.Contains(value))
				{
					_onChanged += value;
				}
			}
			remove
			{
				_onChanged -= value;
			}
		}

		public event ButtonGroupCanChangeEvent CanChange
		{
			add
			{
				if (!_canChange.Contains(value))
				{
					_canChange = (ButtonGroupCanChangeEvent)Delegate.Combine(_canChange, value);
				}
			}
			remove
			{
				_canChange = (ButtonGroupCanChangeEvent)Delegate.Remove(_canChange, value);
			}
		}

		public int SelectedIndex
		{
			get
			{
				return _selectedButtonIndex;
			}
			set
			{
				bool flag = true;
				// The invocation list is copied up front so handlers added or removed during the
				// vote do not affect this change.
				ButtonGroupCanChangeEvent[] array = _canChange.GetInvocationList().Cast<ButtonGroupCanChangeEvent>().ToArray();
				ButtonGroupCanChangeEvent[] array2 = array;
				foreach (ButtonGroupCanChangeEvent buttonGroupCanChangeEvent in array2)
				{
					// The handler is called before the &, so every handler runs even after one has
					// refused; for example, votes true, false, true leave flag false and nothing
					// changes.
					flag &= buttonGroupCanChangeEvent(_selectedButtonIndex, value);
				}
				if (flag)
				{
					// The value is stored without a range check, and OnChanged fires even when the
					// index is unchanged.
					_selectedButtonIndex = value;
					UpdateSelectedButton();
					if (this._onChanged != null)
					{
						this._onChanged.Invoke(_selectedButtonIndex);
					}
				}
			}
		}

		public int ButtonsCount
		{
			get
			{
				return (_buttons != null) ? _buttons.Length : 0;
			}
		}

		public void SetButtons(PRITANORButton[] buttons)
		{
			// Old buttons are unhooked before their GameObjects are destroyed; the new array must
			// not reuse any of them, and it must not be null because its Length is read below.
			UnsubscribeButtons();
			if (_buttons != null)
			{
				int i = 0;
				int num = _buttons.Length;
				while (i < num)
				{
					UnityEngine.Object.DestroyImmediate(_buttons[i].gameObject);
					i++;
				}
			}
			_buttons = buttons;
			int j = 0;
			int num2 = _buttons.Length;
			while (j < num2)
			{
				// Passing false keeps the button's local position, rotation and scale when it
				// moves under this group.
				_buttons[j].transform.SetParent(base.transform, false);
				_buttons[j].gameObject.SetActiveIfNeed(true);
				j++;
			}
			SubscribeButtons();
			// The stored index is kept unless the new array is shorter than it; then it falls back to 0.
			if (_selectedButtonIndex >= num2)
			{
				_selectedButtonIndex = 0;
			}
			// This refreshes only the visuals: CanChange is not consulted and OnChanged is not
			// raised.
			UpdateSelectedButton();
		}

		public void SetIsTabEnable(int index, bool isEnable)
		{
			if (isEnable)
			{
				EnableTab(index);
			}
			else
			{
				DisableTab(index);
			}
		}

		public void EnableTab(int index)
		{
			// The selected tab is enabled too, since it may have been disabled while selected.
			if (_buttons != null && index >= 0 && index < _buttons.Length)
			{
				PRITANORButton pritaNorButton = _buttons[index];
				if (!pritaNorButton.Interactable)
				{
					_buttons[index].Interactable = true;
				}
			}
		}

		public void DisableTab(int index)
		{
			if (_buttons != null && index >= 0 && index < _buttons.Length)
			{
				PRITANORButton pritaNorButton = _buttons[index];
				if (pritaNorButton.Interactable)
				{
					_buttons[index].Interactable = false;
				}
				// When the selected tab is disabled, selection moves to the first interactable
				// button in array order through SelectedIndex, so CanChange can still veto it. For
				// example, with four buttons, button 2 selected and button 0 not interactable,
				// disabling 2 selects 1. If no button is interactable, the selection stays put.
				if (index == _selectedButtonIndex)
				{
					int i = 0;
					int num = _buttons.Length;
					while (i < num)
					{
						if (_buttons[i].Interactable)
						{
							SelectedIndex = i;
							break;
						}
						i++;
					}
				}
			}
		}

		public void RemoveAllOnChangedListeners()
		{
			// Only OnChanged listeners are dropped; CanChange handlers stay.
			this._onChanged = null;
		}

		private void OnEnable()
		{
			// Unsubscribing first prevents a second copy of the click handler when buttons were
			// already subscribed, for example by SetButtons.
			UnsubscribeButtons();
			SubscribeButtons();
			UpdateSelectedButton();
		}

		private void OnDisable()
		{
			UnsubscribeButtons();
		}

		private void UnsubscribeButtons()
		{
			if (_buttons != null)
			{
				PRITANORButton[] buttons = _buttons;
				foreach (PRITANORButton pritaNorButton in buttons)
				{
					if (pritaNorButton != null)
					{
						pritaNorButton.OnClick -= OnButtonClicked;
					}
				}
			}
		}

		private void SubscribeButtons()
		{
			if (_buttons != null)
			{
				PRITANORButton[] buttons = _buttons;
				foreach (PRITANORButton pritaNorButton in buttons)
				{
					if (pritaNorButton != null)
					{
						pritaNorButton.OnClick += OnButtonClicked;
					}
				}
			}
		}

		private void UpdateSelectedButton()
		{
			// An index at or past the array length leaves every button's Selected flag untouched.
			if (_buttons != null && _selectedButtonIndex < _buttons.Length)
			{
				SelectButton(_buttons[_selectedButtonIndex]);
			}
		}

		private void OnButtonClicked(PRITANORButton button)
		{
			// A button not found in the array falls back to index 0.
			int num = 0;
			for (int i = 0; i < _buttons.Length; i++)
			{
				if (_buttons[i] == button)
				{
					num = i;
					break;
				}
			}
			SelectedIndex = num;
		}

		private void SelectButton(PRITANORButton targetButton)
		{
			if (_buttons != null)
			{
				PRITANORButton[] buttons = _buttons;
				foreach (PRITANORButton pritaNorButton in buttons)
				{
					pritaNorButton.Selected = (pritaNorButton == targetButton);
				}
			}
		}
	}
}
