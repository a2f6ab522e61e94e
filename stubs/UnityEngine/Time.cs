/*
 * Stand-in for the Unity engine (not the engine): Time. The engine loop (EngineLoop.cs) advances
 * it once a frame: time and deltaTime are scaled by timeScale and deltaTime is capped at
 * maximumDeltaTime; inside FixedUpdate (and WaitForFixedUpdate) time and deltaTime read fixedTime
 * and fixedDeltaTime, as in Unity. realtimeSinceStartup counts real seconds from the start of the
 * program. Before the loop runs, the frame values are 0.
 */
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		private static readonly Stopwatch mClock = Stopwatch.StartNew();

		internal static double sTime, sDeltaTime, sFixedTime, sUnscaledTime, sUnscaledDeltaTime;
		internal static int sFrameCount;
		internal static bool sInFixedStep;

		/// <summary>Real seconds since start, at full precision.</summary>
		internal static double RealNow { get { return mClock.Elapsed.TotalSeconds; } }

		/// <summary>The scaled time of this frame (or of this fixed step), at full precision.</summary>
		internal static double TimeNow { get { return sInFixedStep ? sFixedTime : sTime; } }

		public static float realtimeSinceStartup { get { return (float)mClock.Elapsed.TotalSeconds; } }

		public static float time { get { return (float)TimeNow; } }

		public static float deltaTime { get { return sInFixedStep ? fixedDeltaTime : (float)sDeltaTime; } }

		public static float fixedTime { get { return (float)sFixedTime; } }

		/// <summary>The fixed step: 0.02 s (50 Hz) unless set.</summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float unscaledTime { get { return (float)sUnscaledTime; } }

		public static float unscaledDeltaTime { get { return (float)sUnscaledDeltaTime; } }

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get { return sFrameCount; } }

		public static float maximumDeltaTime { get; set; } = 1f / 3f;
	}
}
