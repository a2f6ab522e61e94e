/*
 * Stand-in for the Unity engine (not the engine): the engine loop the host (stubs/Player) runs.
 * Each frame, in Unity's order:
 *   the commands of the screen device read from standard input since the last frame (see
 *   ScreenDevice.cs; Run starts its reader), then the keys it pressed go down (Input); advance
 *   Time (deltaTime = real time since the last frame, capped at Time.maximumDeltaTime, scaled by
 *   Time.timeScale); Start for behaviours not yet started; as many fixed steps as the
 *   elapsed time needs (FixedUpdate, then WaitForFixedUpdate coroutines); Start for behaviours
 *   enabled meanwhile; messages from the Java side (Android.cs); Update; coroutines (yield null, WaitForSeconds, finished routines and
 *   operations); LateUpdate; WaitForEndOfFrame coroutines; the objects Destroy was called on.
 * It then sleeps to Application.targetFrameRate (60 frames a second when not set), so an idle
 * program does not spin. Application.Quit() ends the loop after the frame: OnApplicationQuit goes
 * to every behaviour, every GameObject is destroyed (OnDisable, OnDestroy) and PlayerPrefs are
 * saved. Everything runs on the thread that calls Run.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine.StandIn
{
	public static class EngineLoop
	{
		private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		private static MonoBehaviour[] sSnapshot = new MonoBehaviour[0];
		private static bool sSnapshotStale;
		private static readonly List<Object> sDestroyQueue = new List<Object>();
		private static volatile bool sQuitRequested;
		private static double sLastFrameReal = -1;

		/// <summary>True while Run is running; Destroy is then deferred to the end of the frame.</summary>
		public static bool IsRunning { get; private set; }

		/// <summary>True once Application.Quit has been called and the loop has not yet ended.</summary>
		public static bool QuitRequested { get { return sQuitRequested; } }

		/// <summary>
		/// Runs frames until Application.Quit() (returns true) or until maxSeconds of real time have
		/// passed (returns false); either way it then shuts down as on quit.
		/// </summary>
		public static bool Run(double maxSeconds = double.PositiveInfinity)
		{
			IsRunning = true;
			ScreenDevice.StartReading();
			double start = Time.RealNow;
			sLastFrameReal = start;
			bool quit = false;
			try
			{
				while (true)
				{
					double frameStart = Time.RealNow;
					RunFrame();
					if (sQuitRequested)
					{
						quit = true;
						break;
					}
					double now = Time.RealNow;
					if (now - start >= maxSeconds)
						break;
					int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
					double wait = frameStart + 1.0 / rate - now;
					if (wait > 0)
						Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
				Shutdown();
			}
			finally
			{
				IsRunning = false;
				sQuitRequested = false;
			}
			return quit;
		}

		/// <summary>One frame of the loop, without sleeping.</summary>
		public static void RunFrame()
		{
			ScreenDevice.ProcessInput();
			Input.NewFrame();
			double now = Time.RealNow;
			double unscaled = sLastFrameReal < 0 ? 0 : now - sLastFrameReal;
			sLastFrameReal = now;
			double delta = Math.Min(unscaled, Time.maximumDeltaTime) * Time.timeScale;
			Time.sFrameCount++;
			Time.sUnscaledDeltaTime = unscaled;
			Time.sUnscaledTime += unscaled;
			Time.sDeltaTime = delta;
			Time.sTime += delta;

			StartDue();
			double step = Time.fixedDeltaTime;
			while (step > 0 && Time.sFixedTime + step <= Time.sTime)
			{
				Time.sFixedTime += step;
				Time.sInFixedStep = true;
				try
				{
					foreach (MonoBehaviour b in Behaviours())
					{
						if (Runs(b))
							Lifecycle.Call(b, b.messages.FixedUpdate);
					}
					CoroutineScheduler.Resume(CoroutineScheduler.Phase.FixedUpdate);
				}
				finally
				{
					Time.sInFixedStep = false;
				}
			}
			StartDue();
			UnityPlayer.DeliverMessages();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (Runs(b))
					Lifecycle.Call(b, b.messages.Update);
			}
			CoroutineScheduler.Resume(CoroutineScheduler.Phase.Update);
			foreach (MonoBehaviour b in Behaviours())
			{
				if (Runs(b))
					Lifecycle.Call(b, b.messages.LateUpdate);
			}
			CoroutineScheduler.Resume(CoroutineScheduler.Phase.EndOfFrame);
			DestroyQueued();
		}

		internal static void RequestQuit()
		{
			sQuitRequested = true;
		}

		internal static void Register(MonoBehaviour behaviour)
		{
			sBehaviours.Add(behaviour);
			sSnapshotStale = true;
		}

		internal static void Unregister(MonoBehaviour behaviour)
		{
			if (sBehaviours.Remove(behaviour))
				sSnapshotStale = true;
		}

		internal static void QueueDestroy(Object obj)
		{
			sDestroyQueue.Add(obj);
		}

		private static MonoBehaviour[] Behaviours()
		{
			if (sSnapshotStale)
			{
				sSnapshot = sBehaviours.ToArray();
				sSnapshotStale = false;
			}
			return sSnapshot;
		}

		private static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.mEnabledState && b.mStarted;
		}

		private static void StartDue()
		{
			foreach (MonoBehaviour b in Behaviours())
				Lifecycle.StartIfDue(b);
		}

		private static void DestroyQueued()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object[] queued = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object obj in queued)
				{
					if (!obj.destroyed)
						obj.DestroyNow();
				}
			}
		}

		/// <summary>OnApplicationQuit to every behaviour, then every GameObject destroyed, then PlayerPrefs saved.</summary>
		private static void Shutdown()
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.destroyed && b.mAwoken)
					Lifecycle.Call(b, b.messages.OnApplicationQuit);
			}
			DestroyQueued();
			Object[] all;
			lock (Object.All)
				all = Object.All.ToArray();
			foreach (Object obj in all)
			{
				GameObject go = obj as GameObject;
				if (go != null && !go.destroyed && go.transform.parent == null)
					go.DestroyNow();
			}
			DestroyQueued();
			try
			{
				PlayerPrefs.SaveIfLoaded();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
