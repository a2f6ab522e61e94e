/*
 * Ticks the meta network and transport factory, closes connections, and starts or cancels the
 * daily event check.
 */
using UnityEngine;
using System;

namespace Client.Network
{
	public partial class NetworkLayer
	{
		public void service(int deltaTimeMs)
		{
			if (MetaNetwork != null) MetaNetwork.Service();
		}

		public void CloseAllConnections()
		{
			this.CloseMetaConnection();
		}

		public void CloseMetaConnection()
		{
			if (MetaNetwork != null) MetaNetwork.Stop();
		}

		public void CheckDailyEvent(bool isFirstLaunch, bool isTutorialActive, Action<DailyEvent.DailyEventData, Texture> handler)
		{
			// Requires InitDailyEvent first and a live helper to run the coroutine; otherwise the
			// handler is never called.
			if (dailyEvent != null && helper != null)
			{
				dailyEvent.OnDailyEventShouldBeShown = handler;
				dailyEvent.Init();
				dailyEvent.LoadDailyEventData();
				helper.StartCoroutine(dailyEvent.CheckDailyEvent(isFirstLaunch, isTutorialActive));
			}
		}

		public void StopCheckingDailyEvent()
		{
			if (dailyEvent != null)
			{
				// The coroutine is not stopped; only the handler is cleared.
				dailyEvent.OnDailyEventShouldBeShown = null;
			}
		}
	}
}
