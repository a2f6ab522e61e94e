/*
 * Assertions: a failed one is logged as an error with its message and the caller's stack, and
 * the program goes on. AssertsOn tells whether checks run at all.
 */
using System.Diagnostics;

namespace DBG
{
	public static class Diagnostics
	{
		public static bool AssertsOn = true;

		public static void Assert(bool condition)
		{
			if (!condition && AssertsOn)
				Fail("Assertion failed");
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition && AssertsOn)
				Fail(message);
		}

		public static void Assert(bool condition, string format, params object[] args)
		{
			if (!condition && AssertsOn)
				Fail(string.Format(format, args));
		}

		private static void Fail(string message)
		{
			global::Log.e("{0}\n{1}", message, new StackTrace(2, true));
		}
	}
}
