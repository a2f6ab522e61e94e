/*
 * Groups an effect's renderers and canvases and sets their sorting order from a given priority. It
 * moves renderers between the "UI" and "HiddenUI" sorting layers and plays an optional Animation,
 * either until stopped or once. state records the mode. PlayOnceEffect schedules
 * StopPlayOnceEffect on Director's StateScheduler, and the other play and stop calls cancel that
 * pending stop. With autoRegisterFX set, Awake looks for a View on the nearest canvas above.
 * Enabling, disabling or reparenting then registers or unregisters this effect with that View and
 * asks it to update its fx priority.
 */
using System;
using System.Collections.Generic;
using Client.Core;
using UnityEngine;

namespace UISystem
{
	/// <summary>
	/// Provide base logic for manipulate vfx
	/// can sort item with sortingOrder
	/// can play effect with animation
	/// can change layer that it use (used for hide from camera item with effect)
	/// </summary>
	public class EffectView : MonoBehaviour
	{
		[SerializeField]
		private bool autoRegisterFX = false;
		
		private View rootView;
		private View cachedRootViewCandidate;
		
		[SerializeField]
		protected List<EffectStruct> _renderers = new List<EffectStruct>();

		[SerializeField]
		protected List<CanvasStruct> _canvases = new List<CanvasStruct>();

		[SerializeField]
		protected Animation _animation;
		
		public EffectViewStates state { get; private set; }

		public void SetPriority(int priority)
		{
			if (_renderers != null)
			{
				for (int i = 0; i < _renderers.Count; i++)
				{
					if (_renderers[i].Renderer != null)
					{ 
						// Each renderer keeps its offset above the shared priority: priority 100
						// with SortingOffset 2 gives sortingOrder 102.
						_renderers[i].Renderer.sortingOrder = priority + _renderers[i].SortingOffset;
						_renderers[i].Renderer.sortingLayerName = "UI";
					}
				}
			}
			else
			{
				Log.e("Can't find renderers in effect!");
			}

			if (_canvases != null)
			{
				for (int i = 0; i < _canvases.Count; i++)
				{
					if (_canvases[i].Canvas != null)
					{
						// overrideSorting is needed for a nested canvas to use its own
						// sortingOrder instead of inheriting the parent canvas order.
						_canvases[i].Canvas.overrideSorting = true;
						_canvases[i].Canvas.sortingOrder = priority + _canvases[i].SortingOffset;
						_canvases[i].Canvas.sortingLayerName = "UI";
					}
				}
			}
		}
		
		public void RegisterEffect(EffectStruct effect)
		{
			// Entries already in the list are skipped, so registering the same entry twice keeps
			// one copy.
			if (_renderers.Contains(effect)==false)
			{
				_renderers.Add(effect);
			}
		}
		
		public void UnregisterEffect(EffectStruct effect)
		{
			_renderers.Remove(effect);
		}
		
		public void ClearEffects()
		{
			_renderers.Clear();
		}
		
		public void HideFromCamera(bool hide)
		{
			if (_renderers != null)
			{
				for (int i = 0; i < _renderers.Count; i++)
				{
					// Only renderers change layer; the canvases in _canvases are left as they are.
					if(hide)
					{
						if(_renderers[i].Renderer !=null)
							_renderers[i].Renderer.sortingLayerName = "HiddenUI";
					}
					else
					{
						if(_renderers[i].Renderer !=null)
							_renderers[i].Renderer.sortingLayerName = "UI";
					}
				}
			}
		}
		
		public void PlayEffect()
		{
			if (!gameObject.activeSelf)
				gameObject.SetActive(true);

			if (_animation != null)
				_animation.Play();

			// Switching from a one-shot play to a continuous one cancels the pending stop, so the
			// effect keeps running.
			if (state == EffectViewStates.PlayOnce)
				Director.Instance.StateScheduler.Unschedule(StopPlayOnceEffect, false);

			state = EffectViewStates.Play;
		}
		
		public void StopEffect(bool forced = false)
		{
			// Without forced, a running one-shot play ignores this call and ends on its own
			// schedule.
			if(forced || state!=EffectViewStates.PlayOnce)
			{
				if (_animation != null)
					_animation.Stop();

				switch (state)
				{
					case EffectViewStates.PlayOnce:
						Director.Instance.StateScheduler.Unschedule(StopPlayOnceEffect, false);
						break;
				}

				state = EffectViewStates.Stop;
				gameObject.SetActive(false);
			}
		}
		
		public void PlayOnceEffect()
		{
			if (!gameObject.activeSelf)
				gameObject.SetActive(true);

			// Without an Animation nothing is scheduled, so state stays PlayOnce and the object
			// stays active until StopEffect(true).
			if (_animation != null)
			{
				// Stop before Play restarts the clip from its start when it is already playing.
				_animation.Stop();
				_animation.Play();

				switch (state)
				{
					case EffectViewStates.PlayOnce:
						Director.Instance.StateScheduler.Unschedule(StopPlayOnceEffect, false);
						break;
				}

				// The stop is timed to the clip length, so the object is deactivated once the clip
				// has run through.
				Director.Instance.StateScheduler.Schedule(StopPlayOnceEffect, _animation.clip.length);
			}

			state = EffectViewStates.PlayOnce;
		}
		
		protected void StopPlayOnceEffect()
		{
			state = EffectViewStates.Stop;
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// A shared buffer reused by every instance, so FindRootView does not allocate a new list
		/// on each call.
		/// </summary>
		private static List<Canvas> upCanvases;
		
		private void Awake()
		{
			if (autoRegisterFX)
				cachedRootViewCandidate = FindRootView(transform);
		}
		
		private View FindRootView(Transform transform)
		{
			if (upCanvases == null)
				upCanvases = new List<Canvas>();
			else
				upCanvases.Clear();
			
			View candidate = null;
			// GetComponentsInParent lists this object first and then its ancestors, inactive ones
			// included, so the loop takes the nearest canvas that has a View.
			transform.GetComponentsInParent(true, upCanvases);
			if (upCanvases.Count > 0)
			{
				for (int i = 0; i < upCanvases.Count; i++)
				{
					candidate = upCanvases[i].GetComponent<View>();
					if (candidate != null)
						break;
				}
			}
			upCanvases.Clear();
			return candidate;
		}
		
		private void SetRootView(View newRootView)
		{
			// Setting the same View again does nothing, so repeated enables don't register twice.
			if (newRootView != rootView)
			{
				if (rootView != null)
				{
					rootView.UnregisterFX(this);
					rootView.UpdateFxPriority();
				}

				rootView = newRootView;
				if (rootView != null)
				{
					rootView.RegisterNewFX(this);
					rootView.UpdateFxPriority();
				}
			}
		}

		private void OnEnable()
		{
			SetRootView(cachedRootViewCandidate);
		}
		private void OnDisable()
		{
			SetRootView(null);
		}

		private void OnTransformParentChanged()
		{
			cachedRootViewCandidate = FindRootView(transform);
			// A disabled effect only caches the new View; OnEnable registers it later.
			if (enabled == true)
			{
				SetRootView(cachedRootViewCandidate);
			}
		}
	}
}
