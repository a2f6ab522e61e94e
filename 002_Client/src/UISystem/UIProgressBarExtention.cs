/*
 * Drives a progress bar. It keeps current and max values and writes the fill and the title text to
 * an attached IExtendedProgressBar. RunAnimatedProgress works out the delta and the duration and
 * spawns a pooled effect. It then starts a coroutine that, once the frame ends, schedules
 * AnimationUpdate on the director's scheduler. Each tick moves along a fixed ease curve; after the
 * duration, a final tick hides the effect, unschedules itself and calls the callback. Reset and
 * Hide also unschedule the update, and Hide destroys the effect.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using Client;
using Client.Core;

namespace UISystem
{
	[Serializable]
	public class UIProgressBarExtention
	{
		/// <summary>
		/// May be null; every write to the bar is then skipped, though the values are still
		/// tracked.
		/// </summary>
		private IExtendedProgressBar _progressBar = null;

		[SerializeField]
		protected ProgressBarTitleType _titleType = ProgressBarTitleType.Value;
		[SerializeField]
		protected ProgressBarAnimationType _animationType = ProgressBarAnimationType.ConstantSpeed;
		[SerializeField]
		protected float _percentMaxModifier = 1.0f;

		[SerializeField]
		protected float _valueAnimationSpeed = 380.0f;

		[SerializeField]
		protected float _animationTime = 2.0f;

		protected string _titleFormat;
		protected float _maxValue;
		protected float _currValue;
		protected float _animationDirection;
		protected Action _animationCallback;
		protected bool _isAnimationRunning;
		protected EffectView _updateProgressFX;
		protected AnimationCurve _curve;
		protected float _updateTime;
		protected float _startValue;
		protected float _deltaValue;


		public UIProgressBarExtention()
		{
			Reset(true);

			// Ease curve: at 60% of the duration the value has covered 80% of the delta.
			_curve = new AnimationCurve();
			_curve.AddKey(0.0f, 0.0f);
			_curve.AddKey(0.6f, 0.8f);
			_curve.AddKey(1.0f, 1.0f);
		}

		public UIProgressBarExtention(IExtendedProgressBar progressBar) : this()
		{
			this._progressBar = progressBar;
		}


		#region Properties
		public IExtendedProgressBar ProgressBar
		{
			get { return _progressBar; }
			// Moves the effect between bars: it is unregistered from the old bar, and registered
			// and activated on the new one only while an animation is running.
			set
			{
				if(_progressBar != null && _updateProgressFX != null)
				{
					_progressBar.UnregisterAnimationFX(_updateProgressFX);
				}

				_progressBar = value;

				if(_progressBar != null)
				{
					_progressBar.SetExtention(this);

					if(_updateProgressFX != null && _isAnimationRunning)
					{
						_progressBar.RegisterAnimationFX(_updateProgressFX);

						_updateProgressFX.gameObject.SetActive(true);
					}
				}
			}
		}

		public ProgressBarTitleType TitleType
		{
			get { return _titleType; }
			set
			{
				_titleType = value;

				UpdateTitleType();
			}
		}

		public ProgressBarAnimationType AnimationType
		{
			get { return _animationType; }
			set
			{
				_animationType = value;
			}
		}

		public float PercentMaxModifier
		{
			get { return _percentMaxModifier; }
			set 
			{ 
				_percentMaxModifier = value; 
				
				UpdateTitle();
			}
		}

		public float ValueAnimationSpeed
		{
			get { return _valueAnimationSpeed; }
			set { _valueAnimationSpeed = value; }
		}

		public float AnimationTime
		{
			get { return _animationTime; }
			set { _animationTime = value; }
		}

		public string TitleFormat 
		{
			get { return _titleFormat; }
			set
			{
				_titleFormat = value;

				UpdateTitle();
			}
		}
		#endregion


		/// <summary>
		/// The effect object is destroyed immediately, not just hidden, so the next animation
		/// spawns a new one.
		/// </summary>
		public void Hide()
		{
			if(_progressBar != null)
			{
				if(_updateProgressFX != null)
				{
					_progressBar.UnregisterAnimationFX(_updateProgressFX);

					UnityEngine.Object.DestroyImmediate(_updateProgressFX.gameObject);

					_updateProgressFX = null;
				}				
			}

			Director.Instance.StateScheduler.Unschedule(AnimationUpdate, false);
		}

		/// <summary>
		/// Returns to 0 of 1. The constructor passes true to skip the scheduler and title work,
		/// since nothing exists yet.
		/// </summary>
		public void Reset(bool isInitial=false)
		{
			_maxValue = 1.0f;
			_currValue = 0.0f;

			_updateTime = 0.0f;

			_deltaValue = 0.0f;
			_startValue = 0.0f;

			_isAnimationRunning = false;

			if(!isInitial)
			{
				Director.Instance.StateScheduler.Unschedule(AnimationUpdate, false);

				if(_updateProgressFX != null)
				{
					_updateProgressFX.gameObject.SetActive(false);
				}

				UpdateTitleType();
			}
		}

		public void SetMaxValue(float maxValue)
		{
			_maxValue = maxValue;

			UpdateTitleType();

			UpdateTitle();

			if(_progressBar != null)
			{
				// The fill is current over max, clamped to 0..1; a max of zero or below shows a
				// full bar, and 15 of 10 also shows full.
				_progressBar.Progress = Mathf.Clamp01(_maxValue > 0.0f ? _currValue / _maxValue : 1.0f);
			}
		}

		public void SetCurrentValue(float currValue)
		{
			_currValue = currValue;

			if(_progressBar != null)
			{
				_progressBar.Progress = Mathf.Clamp01(_maxValue > 0.0f ? _currValue / _maxValue : 1.0f);
			}

			UpdateTitle();
		}

		public void RunAnimatedProgress(float targetValue, Action callback=null)
		{
			// Only the upper end is capped at max; a target below current gives a negative delta
			// and animates down. E.g. max 10, current 4 and target 12 gives a delta of 6.
			_deltaValue = Mathf.Min(targetValue, _maxValue) - _currValue;
			_startValue = _currValue;

			_animationDirection = Mathf.Sign(_deltaValue);

			_animationCallback = callback;

			UpdateAnimationTime();

			if(_progressBar != null)
			{
				if(_updateProgressFX == null)
				{
					GameObjectsPool pool = GameObjectsPool.InstanceForScene(SceneManager.GetActiveScene());
					_updateProgressFX = pool.SpawnAndReturnComponent<EffectView>(Client.Constants.PROGRESS_BAR_UPDATE_FX, false);

					if(_updateProgressFX != null)
					{
						_progressBar.RegisterAnimationFX(_updateProgressFX);
					}
				}

				if(_updateProgressFX != null)
				{
					_updateProgressFX.gameObject.SetActive(true);
				}
			}

			Director.Instance.StartCoroutine(DelayedUpdate());
		}

		/// <summary>
		/// Waits until the end of the frame before marking the animation as running and restarting
		/// its clock.
		/// </summary>
		protected IEnumerator DelayedUpdate()
		{
			yield return new WaitForEndOfFrame();

			_isAnimationRunning = true;

			_updateTime = 0.0f;

			Director.Instance.StateScheduler.ScheduleUpdate(AnimationUpdate, 0.0f);
		}

		protected void AnimationUpdate()
		{
			if(!_isAnimationRunning)
			{
				if(_updateProgressFX != null)
				{
					_updateProgressFX.gameObject.SetActive(false);
				}

				Director.Instance.StateScheduler.Unschedule(AnimationUpdate, false);

				if(_animationCallback != null)
				{
					_animationCallback();
				}

				return;
			}

			{
				// A zero duration evaluates the curve at 1, so the value jumps straight to start
				// plus delta.
				_currValue = _startValue + (_deltaValue * _curve.Evaluate(_animationTime > 0.0f ? _updateTime / _animationTime : 1.0f));

				if(_progressBar != null)
				{
					_progressBar.Progress = Mathf.Clamp01(_maxValue > 0.0f ? _currValue / _maxValue : 1.0f);
				}

				UpdateTitle();

				// The running flag is computed before the time advances. The tick on which the
				// clamped time reaches the duration still draws the full delta, and the next tick
				// takes the stop branch.
				_isAnimationRunning = _updateTime < _animationTime;

				_updateTime += Time.deltaTime;
				_updateTime = Mathf.Clamp(_updateTime, 0.0f, _animationTime);
 			}
		}

		protected void UpdateTitle()
		{
			if(_progressBar == null)
			{
				return;
			}

			// When no format has been built yet, one is made from the current title type.
			if(_titleFormat == null)
			{
				UpdateTitleType();
			}

			switch(_titleType)
			{
				case ProgressBarTitleType.Percent:
				{
					// The format rounds to a whole number, so the modifier sets the scale; e.g. a
					// fill of 0.3 with a modifier of 100 prints "30%".
					_progressBar.SetProgressTitle(string.Format(_titleFormat, (_progressBar.Progress) * _percentMaxModifier));

					break;
				}
				case ProgressBarTitleType.Value:
				{
					_progressBar.SetProgressTitle(string.Format(_titleFormat, _currValue, _maxValue));

					break;
				}
				case ProgressBarTitleType.None:
				default:
				{
					break;
				}
			}
		}

		/// <summary>
		/// ConstantSpeed gives duration = |delta| / speed; e.g. 190 at 380 per second takes 0.5 s.
		/// A non-positive speed gives 1 s for any non-zero delta. ConstantTime keeps the serialized
		/// duration.
		/// </summary>
		protected void UpdateAnimationTime()
		{
			switch(_animationType)
			{
				case ProgressBarAnimationType.ConstantSpeed:
				{
					_animationTime = Mathf.Abs(_deltaValue) / (_valueAnimationSpeed > 0.0f ? _valueAnimationSpeed : Mathf.Abs(_deltaValue));

					break;
				}
				case ProgressBarAnimationType.ConstantTime:
				{
					break;
				}
			}
		}

		protected void UpdateTitleType()
		{
			switch(_titleType)
			{
				case ProgressBarTitleType.Percent:
				{
					_titleFormat = "{0:0}%";

					break;
				}
				case ProgressBarTitleType.Value:
				{
					_titleFormat = "{0:0}/{1:0}";

					break;
				}
				case ProgressBarTitleType.None:
				default:
				{
					// None produces an empty format, and UpdateTitle writes no title for None in
					// any case.
					_titleFormat = string.Empty;

					break;
				}
			}
		}
	}
}
