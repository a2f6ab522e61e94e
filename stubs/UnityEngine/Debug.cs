/*
 * Stand-in for the Unity engine (not the engine): Debug prints to the console, and Time counts
 * from the start of the program.
 */
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Time
	{
		private static readonly Stopwatch mClock = Stopwatch.StartNew();

		public static float realtimeSinceStartup { get { return (float)mClock.Elapsed.TotalSeconds; } }
	}
}
