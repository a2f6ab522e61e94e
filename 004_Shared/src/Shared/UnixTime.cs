/*
 * Unix time: seconds (or, in the *Ms members, milliseconds) since 1970-01-01 UTC, and the
 * conversions to and from DateTime. A server time delta moves "now" to the server's clock.
 */
using System;

namespace Shared
{
	public static class UnixTime
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long UnixTimeNow()
		{
			return DateTimeToUnixTime(DateTime.UtcNow);
		}

		public static long UnixTimeMsNow()
		{
			return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
		}

		public static DateTime UnixTimeNowServer(System.TimeSpan serverTimeDelta)
		{
			return DateTime.UtcNow + serverTimeDelta;
		}

		public static long DateTimeToUnixTime(DateTime time)
		{
			return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
		}

		public static DateTime UnixTimeToDateTime(long unixTime)
		{
			return Epoch.AddSeconds(unixTime);
		}

		public static DateTime UnixTimeToDateTimeMs(long unixTimeMs)
		{
			return Epoch.AddMilliseconds(unixTimeMs);
		}

		/// <summary>
		/// The Unix time in milliseconds that lies the given number of milliseconds from now.
		/// </summary>
		public static long FutureUnixTimeMs(long milliSecondsFromNow)
		{
			return UnixTimeMsNow() + milliSecondsFromNow;
		}

		public static bool IsExpiredTimeMs(long unixTimeMs)
		{
			return UnixTimeMsNow() >= unixTimeMs;
		}
	}
}
