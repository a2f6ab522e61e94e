/*
 * Queues windows under a core loop state and shows them one at a time. AddWindow appends each
 * entry to a list keyed by the state's int value. Update, called with the current state, shows the
 * head of that state's list once its condition allows. It then blocks further shows until the pool
 * reports a Close for a window of the same type. Every Close also reruns Update with the last
 * state seen, so the next window can appear right away. Init must run before close events can
 * release the slot, and Disable unsubscribes.
 */
using System;
using System.Collections.Generic;
using Client.Core;
using Client.CoreLoop;
using UISystem;
using UnityEngine.Assertions;

namespace UISystem
{
	public class DelayedWindowQueueController : IDelayedWindowQueueController
	{
		public struct DelayedWindowData: IEquatable<DelayedWindowData>
		{
			public BaseWindowController windowController;
			public BaseWindowQueueShowConditions condition;
			public Constants.WindowsLayer layerToShow;

			public DelayedWindowData(BaseWindowController windowController, BaseWindowQueueShowConditions condition, Constants.WindowsLayer layerToShow)
			{
				this.windowController = windowController;
				this.condition = condition;
				this.layerToShow = layerToShow;
			}

			/// <summary>
			/// Only the layer and the controller reference are compared, so two entries that differ
			/// only in condition count as equal.
			/// </summary>
			public bool Equals(DelayedWindowData other)
			{
				if (layerToShow != other.layerToShow)
				{
					return false;
				}
				if (windowController != other.windowController)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// True from the moment a queued window is shown until its Close is seen, and no other
		/// queued window is shown meanwhile.
		/// </summary>
		private bool _haveActiveQueueElement;
		private BaseWindowController _currentQueueWindow;
		/// <summary>
		/// Kept so a close event can rerun Update without the caller passing the state again.
		/// </summary>
		private CoreLoopState _lastUpdateState;

		// only one window will be shown at a time
		private Dictionary<int, List<DelayedWindowData>> _delayedWindows = new Dictionary<int, List<DelayedWindowData>>();

		public void Init()
		{
			WindowsPool.Instance.OnWindowInteraction += OnWindowInteraction;
		}

		public void Disable()
		{
			WindowsPool.Instance.OnWindowInteraction -= OnWindowInteraction;
		}
		
		public void AddWindow(BaseWindowController windowController, BaseWindowQueueShowConditions condition, UISystem.Constants.WindowsLayer layer, CoreLoopState targetState)
		{
			int stateAsInt = (int)targetState;

			if (!_delayedWindows.ContainsKey(stateAsInt))
			{
				_delayedWindows[stateAsInt] = new List<DelayedWindowQueueController.DelayedWindowData>();
			}

			_delayedWindows[stateAsInt].Add(new DelayedWindowQueueController.DelayedWindowData(windowController, condition, layer));
		}

		public void Update(CoreLoopState currentState)
		{
			_lastUpdateState = currentState;

			if (_haveActiveQueueElement)
			{
				return;
			}

			List<DelayedWindowQueueController.DelayedWindowData> windowList = null;
			if (!_delayedWindows.TryGetValue((int)currentState, out windowList))
			{
				return;
			}
			if (windowList.Count == 0)
			{
				return;
			}

			DelayedWindowData windowData = windowList[0];
			// Only the head is checked: while it can't show, later entries for the same state wait
			// even if their conditions would pass.
			if (!windowData.condition.CanShowWindow())
			{
				return;
			}

			_haveActiveQueueElement = true;
			_currentQueueWindow = windowData.windowController;
			// The entry is removed before ShowWindow, so it is shown at most once even if the
			// window closes straight away.
			windowList.RemoveAt(0);

			WindowsPool.Instance.ShowWindow(_currentQueueWindow, windowData.layerToShow);
		}
		
		private void OnWindowInteraction(Constants.WindowState state, Constants.WindowType type)
		{
			// Matching is by window type, so closing any window of the same Type as the queued one
			// frees the slot.
			if (_currentQueueWindow != null && state == Constants.WindowState.Close && _currentQueueWindow.Type == type)
			{
				_haveActiveQueueElement = false;
				_currentQueueWindow = null;
			}

			// Any close, queued or not, gives the queue another chance to show its next window.
			if (state == Constants.WindowState.Close)
			{
				Update(_lastUpdateState);
			}
		}
	}
}
