/*
 * Tracks pending network requests by name, each with an optional timeout and handler, and shows a
 * system-layer spinner window with a message while they wait. Show registers a request and
 * displays its message. Hide removes a request and, if others remain, shows the oldest remaining
 * message. ProcessWaiters is polled to expire timed-out requests. The spinner controller is
 * static, so every instance shares it, and it is created on first show.
 */
using System.Collections.Generic;
using System;
using I2.Loc;
using UISystem;

namespace Network
{
	using MetaGame;

	public class ResponseWaiter : Meta.Client.Network.IResponseWaiter
	{
		#region Constructor

		public ResponseWaiter()
		{
		}

		#endregion

		#region Private variables

		public class WaitData
		{
			public string Request;
			public string Message;
			public double Timeout; // sec
			public Action Handler;

			private int StartTimer;

			public WaitData(string request, string message, double timeout, Action handler)
			{
				Request = request;
				Message = message;
				Timeout = timeout;
				Handler = handler;

				StartTimer = Now;
			}

			/// <summary>
			/// The cast keeps only the low 32 bits of the millisecond count. CheckTimeout uses only
			/// differences, which stay correct under unchecked arithmetic for waits shorter than
			/// about 24 days.
			/// </summary>
			private int Now { get { return (int)(DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond); } }

			/// <summary>
			/// A Timeout of zero or less never expires; 2.5 expires once 2500 ms have passed since
			/// construction.
			/// </summary>
			public bool CheckTimeout()
			{
				int d = Now - StartTimer;
				if (Timeout > 0 && d >= Timeout * 1000)
					return true;

				return false;
			}
		}

		private bool mSilentMode;

		private static GUIWaitIndicatorController mWaitForm;

		private List<WaitData> mRequests = new List<WaitData>();

		#endregion

		#region Public Methods

		void Meta.Client.Network.IResponseWaiter.Show(string request, string message, double timeout, Action timeoutHandler)
		{
			Log.w("Show Request: {0}", request);
			HideWait();
			// A repeated name keeps its original timeout, handler and start time; only the spinner
			// text changes.
			WaitData reqData = GetWaitData(request);

			if (reqData == null)
			{
				reqData = new WaitData(request, message, timeout, timeoutHandler);
				mRequests.Add(reqData);
			}
			ShowWait(message);
		}

		bool Meta.Client.Network.IResponseWaiter.Hide(string request)
		{
			var reqData = GetWaitData(request);
			return Hide(reqData);
		}

		string Meta.Client.Network.IResponseWaiter.GetMessageWaiterName(MetaCommand command, byte subCommand, int requestId)
		{
			return string.Format("send: {0}.{1}.{2}", command, Meta.Client.Network.MetaNetwork.GetSubCommandName(command, subCommand), requestId);
		}

		/// <summary>
		/// Turning silent mode on hides the spinner. Turning it off shows nothing until a later
		/// ShowWait.
		/// </summary>
		bool Meta.Client.Network.IResponseWaiter.SilentMode
		{
			set
			{
				mSilentMode = value;

				if (mSilentMode)
					HideWait();
			}
		}

		void Meta.Client.Network.IResponseWaiter.Clear()
		{
			HideWait();
			mWaitForm = null;
			mRequests.Clear();
		}

		/// <summary>
		/// Removal shifts the next request into index i, so i only moves past kept requests, and
		/// requests added by a handler are checked in this same pass. Returns true if an expired
		/// request had no handler.
		/// </summary>
		bool Meta.Client.Network.IResponseWaiter.ProcessWaiters()
		{
			bool failed = false;
			int i = 0;
			while (i < mRequests.Count)
			{
				var req = mRequests[i];
				if (req.CheckTimeout() && Hide(req))
				{
					if (req.Handler != null)
					{
						req.Handler();
					}
					else
					{
						failed = true;
						Log.e("WAIT CMD: Wait timeout. {0} (time = {1} sec)", req.Request, req.Timeout);
					}
				}
				else
					i++;
			}

			return failed;
		}

		public void Clear()
		{
			HideWait();
			mWaitForm = null;
			mRequests.Clear();
		}

		public bool ProcessWaiters()
		{
			bool failed = false;
			int i = 0;
			// The pass is bounded by the starting count, reduced by one per removal, so requests
			// added by a handler wait for the next call.
			int count = mRequests.Count;
			while (i < count && i < mRequests.Count)
			{
				var req = mRequests[i];
				if (req.CheckTimeout() && Hide(req))
				{
					if (req.Handler != null)
					{
						req.Handler();
					}
					else
					{
						failed = true;
						Log.e("WAIT CMD: Wait timeout. {0} (time = {1} sec)", req.Request, req.Timeout);
					}
					count--;
				}
				else
					i++;
			}

			return failed;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Returns false for a null request or one not in the list.
		/// </summary>
		private bool Hide(WaitData reqData)
		{
			if (reqData == null)
				return false;
			HideWait();
			if (mRequests.Remove(reqData))
			{
				if (mRequests.Count > 0)
				{
					reqData = mRequests[0];
					ShowWait(reqData.Message);
				}
				return true;
			}

			return false;
		}

		private WaitData GetWaitData(string request)
		{
			foreach (var req in mRequests)
			{
				if (req.Request == request)
				{
					return req;
				}
			}
			return null;
		}

		private void ShowWait(string message)
		{
			if (mSilentMode)
				return;

			WindowsPool mgr = WindowsPool.Instance;
			if (mgr == null)
				return;

			if (mWaitForm == null)
				mWaitForm = new GUIWaitIndicatorController(Constants.WindowType.Spinner);

			mWaitForm.ChangeText(message);
			mgr.ShowWindow(mWaitForm, Constants.WindowsLayer.System);
		}

		private void HideWait()
		{
			if (mWaitForm != null)
				mWaitForm.HideWindow();
		}

		#endregion
	}
}
