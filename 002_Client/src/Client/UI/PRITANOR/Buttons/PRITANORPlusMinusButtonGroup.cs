/*
 * Edits an integer with minus, plus and max buttons and shows it in a label. Pressing minus or
 * plus applies one step at once and schedules HoldUpdate on the director's state scheduler at the
 * configured step time. Each tick counts up and may switch to the next timing entry's step size.
 * Releasing a button cancels the ticks and refreshes which buttons are interactable. Stepped
 * values are clamped to the min and max.
 */
using System;
using Client.Core;
using TMPro;
using UnityEngine;

namespace Client.UI.PRITANOR.Buttons
{
	internal class PRITANORPlusMinusButtonGroup : MonoBehaviour
	{
		public delegate void PlusMinusButtonGroupChanged(int value);

		private Timing _currentTiming;

		[SerializeField]
		private HoldTiming _timingConfig;

		[SerializeField]
		private PRITANORHoldButton _btnMinus;

		[SerializeField]
		private PRITANORHoldButton _btnPlus;

		[SerializeField]
		private PRITANORButton _btnMax;

		[SerializeField]
		private TextMeshProUGUI _valueLabel;

		[SerializeField]
		private int _value;

		[SerializeField]
		private int _minValue;

		[SerializeField]
		private int _maxValue;

		[SerializeField]
		private bool _maxButtonEnabled;

		private PlusMinusButtonGroupChanged _onChanged = delegate
		{
		};

		/// <summary>
		/// Holds -1 for minus or 1 for plus; it multiplies the current timing's step.
		/// </summary>
		private int _updateDirection;

		/// <summary>
		/// True from a press until its release; it stops a second press from scheduling another
		/// update. It is reset when the component is enabled.
		/// </summary>
		private bool _isUpdated;

		/// <summary>
		/// Counts HoldUpdate ticks since the press, not real time; it is compared with each timing
		/// entry's second field.
		/// </summary>
		private int _holdTime;

		private int _currentTimingIndex;

		public event PlusMinusButtonGroupChanged OnChanged
		{
			add
			{
				if (!_onChanged.Contains(value))
				{
					_onChanged = (PlusMinusButtonGroupChanged)Delegate.Combine(_onChanged, value);
				}
			}
			remove
			{
				_onChanged = (PlusMinusButtonGroupChanged)Delegate.Remove(_onChanged, value);
			}
		}

		public int Value
		{
			get
			{
				return _value;
			}
			set
			{
				// No clamping and no button-state refresh happen here; OnChanged fires on every
				// assignment, even with the same value.
				_value = value;
				UpdateValueLabel();
				if (this._onChanged != null)
				{
					this._onChanged.Invoke(_value);
				}
			}
		}

		public int MinValue
		{
			get
			{
				return _minValue;
			}
			set
			{
				_minValue = value;
				UpdateButtonState();
			}
		}

		public int MaxValue
		{
			get
			{
				return _maxValue;
			}
			set
			{
				_maxValue = value;
				UpdateButtonState();
			}
		}

		private void OnEnable()
		{
			_isUpdated = false;
			UnsubscribeButtons();
			SubscribeButtons();
			UpdateValueLabel();
			UpdateButtonState();
		}

		private void OnDisable()
		{
			UnsubscribeButtons();
			// Cancelling the scheduled tick stops the value from changing while the component is
			// disabled.
			Director.Instance.StateScheduler.Unschedule(HoldUpdate, false);
		}

		private void UnsubscribeButtons()
		{
			if (_btnMinus != null)
			{
				_btnMinus.OnPress -= OnMinusButtonPressed;
				_btnMinus.OnRelease -= OnPlusMinusButtonReleased;
			}
			if (_btnPlus != null)
			{
				_btnPlus.OnPress -= OnPlusButtonPressed;
				_btnPlus.OnRelease -= OnPlusMinusButtonReleased;
			}
			if (_btnMax != null)
			{
				_btnMax.OnClick -= OnMaxButtonClicked;
			}
		}

		private void SubscribeButtons()
		{
			if (_btnMinus != null)
			{
				_btnMinus.OnPress += OnMinusButtonPressed;
				_btnMinus.OnRelease += OnPlusMinusButtonReleased;
			}
			if (_btnPlus != null)
			{
				_btnPlus.OnPress += OnPlusButtonPressed;
				_btnPlus.OnRelease += OnPlusMinusButtonReleased;
			}
			if (_btnMax != null)
			{
				_btnMax.OnClick += OnMaxButtonClicked;
			}
		}

		private void UpdateValueLabel()
		{
			_valueLabel.SetText(_value.ToString());
		}

		private void OnMinusButtonPressed(PRITANORButton button)
		{
			if (!_isUpdated)
			{
				_updateDirection = -1;
				ProcessUpdate();
			}
		}

		private void OnPlusButtonPressed(PRITANORButton button)
		{
			if (!_isUpdated)
			{
				_updateDirection = 1;
				ProcessUpdate();
			}
		}

		private void OnPlusMinusButtonReleased(PRITANORButton button)
		{
			if (_isUpdated)
			{
				_isUpdated = false;
				Director.Instance.StateScheduler.Unschedule(HoldUpdate, false);
				// Button interactability is refreshed only on release, so buttons keep their state
				// during a hold.
				UpdateButtonState();
			}
		}

		private void OnMaxButtonClicked(PRITANORButton button)
		{
			// Max is applied directly and does not touch any running hold.
			Value = _maxValue;
			UpdateButtonState();
		}

		private void ProcessUpdate()
		{
			_isUpdated = true;
			_holdTime = 0;
			_currentTimingIndex = 0;
			// The timing list needs at least one entry; the first entry's step is used for the
			// immediate change and early ticks.
			_currentTiming = _timingConfig.timings[_currentTimingIndex];
			Director.Instance.StateScheduler.ScheduleUpdate(HoldUpdate, _timingConfig.stepTime);
			UpdateValue();
		}

		private void HoldUpdate()
		{
			_holdTime++;
			// At most one timing entry is passed per tick. For example, with entries (step 1,
			// second 0) and (step 5, second 10), ticks 1 to 9 change the value by 1 and tick 10
			// onward changes it by 5.
			if (_currentTimingIndex + 1 < _timingConfig.timings.Count && _holdTime >= _timingConfig.timings[_currentTimingIndex + 1].second)
			{
				_currentTimingIndex++;
				_currentTiming = _timingConfig.timings[_currentTimingIndex];
			}
			UpdateValue();
		}

		private void UpdateValue()
		{
			int value = _currentTiming.step * _updateDirection;
			// Clamping keeps held steps in range; for example, value 8, step 5 and max 10 give 10.
			Value = Mathf.Clamp(Value + value, _minValue, _maxValue);
			UpdateValueLabel();
		}

		private void UpdateButtonState()
		{
			_btnMinus.Interactable = _value > _minValue;
			_btnPlus.Interactable = _value < _maxValue;
			// Max follows the plus button: both are usable only while the value is below the
			// maximum.
			_btnMax.Interactable = _value < _maxValue;
		}
	}
}
