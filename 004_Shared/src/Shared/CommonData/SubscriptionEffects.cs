/*
 * The end time of a timed effect, kept as a Unix time in seconds: it is active until then.
 */
using System;

namespace Shared.CommonData
{
	public static class SubscriptionEffects
	{
		/// <summary>
		/// The end time of an effect that lasts the given seconds from now.
		/// </summary>
		public static int SetActiveTimeDelta(int seconds)
		{
			return (int)(UnixTime.UnixTimeNow() + seconds);
		}

		public static DateTime ActiveUntil(int endTime)
		{
			return UnixTime.UnixTimeToDateTime(endTime);
		}

		public static bool isActive(int endTime)
		{
			return UnixTime.UnixTimeNow() < endTime;
		}
	}
}
