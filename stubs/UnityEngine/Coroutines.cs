/*
 * Stand-in for the Unity engine (not the engine): coroutines and what they can wait for.
 * A coroutine runs up to its first yield when started, then the engine loop resumes it:
 *   yield return null (or any other object)   after the Updates of the next frame;
 *   WaitForSeconds(t)                          after Update once Time.time has advanced t (scaled);
 *   WaitForFixedUpdate                         after the FixedUpdates of the next fixed step;
 *   WaitForEndOfFrame                          at the end of the frame, after LateUpdate;
 *   a Coroutine                                when that coroutine has finished;
 *   an AsyncOperation (e.g. a web request)     after Update once it is done;
 *   an IEnumerator (nested routine, and every CustomYieldInstruction: WaitUntil, WaitWhile,
 *   WaitForSecondsRealtime, WWW)               runs inside this coroutine until it ends.
 * Coroutines stop when their MonoBehaviour is destroyed or its GameObject is deactivated, not when
 * it is disabled. An exception ends the coroutine and is logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>A wait the coroutine checks once a frame (after Update) until keepWaiting is false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	/// <summary>Waits the given seconds of real time (not scaled by Time.timeScale).</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private double mWaitUntil = -1;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				double now = Time.RealNow;
				if (mWaitUntil < 0)
					mWaitUntil = now + waitTime;
				if (now < mWaitUntil)
					return true;
				mWaitUntil = -1;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> mPredicate;

		public WaitUntil(Func<bool> predicate)
		{
			mPredicate = predicate;
		}

		public override bool keepWaiting { get { return !mPredicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> mPredicate;

		public WaitWhile(Func<bool> predicate)
		{
			mPredicate = predicate;
		}

		public override bool keepWaiting { get { return mPredicate(); } }
	}

	/// <summary>An operation that completes later (possibly on another thread); a coroutine can wait for it.</summary>
	public class AsyncOperation : YieldInstruction
	{
		private volatile bool mDone;

		public bool isDone { get { return mDone; } }

		public float progress { get { return mDone ? 1f : 0f; } }

		internal void SetDone()
		{
			mDone = true;
		}
	}

	/// <summary>A running coroutine, as StartCoroutine returns it.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, FixedUpdate, EndOfFrame, Routine, Operation }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Wait wait;
		internal int waitFrame;
		internal double waitUntil;
		internal object waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	/// <summary>Keeps the running coroutines and resumes them in the loop's phases.</summary>
	internal static class CoroutineScheduler
	{
		internal enum Phase { FixedUpdate, Update, EndOfFrame }

		private static readonly List<Coroutine> sRunning = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			GameObject go = owner.gameObject;
			if (go == null || owner.destroyed || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (go != null ? go.name : "") + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(owner, routine, methodName);
			sRunning.Add(coroutine);
			Advance(coroutine);
			if (coroutine.done)
				sRunning.Remove(coroutine);
			return coroutine;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in sRunning)
			{
				if (!c.done && ReferenceEquals(c.owner, owner) && match(c))
					c.done = true;
			}
		}

		internal static void Resume(Phase phase)
		{
			if (sRunning.Count == 0)
				return;
			int frame = Time.frameCount;
			foreach (Coroutine c in sRunning.ToArray())
			{
				if (c.done)
					continue;
				bool due;
				switch (phase)
				{
					case Phase.FixedUpdate:
						due = c.wait == Coroutine.Wait.FixedUpdate;
						break;
					case Phase.EndOfFrame:
						due = c.wait == Coroutine.Wait.EndOfFrame;
						break;
					default:
						switch (c.wait)
						{
							case Coroutine.Wait.NextFrame:
								due = frame > c.waitFrame;
								break;
							case Coroutine.Wait.Seconds:
								due = frame > c.waitFrame && Time.TimeNow >= c.waitUntil;
								break;
							case Coroutine.Wait.Routine:
								due = ((Coroutine)c.waitFor).done;
								break;
							case Coroutine.Wait.Operation:
								due = frame > c.waitFrame && ((AsyncOperation)c.waitFor).isDone;
								break;
							default:
								due = false;
								break;
						}
						break;
				}
				if (due)
					Advance(c);
			}
			sRunning.RemoveAll(c => c.done);
		}

		/// <summary>Steps the coroutine until it yields something to wait for, or ends.</summary>
		private static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					c.done = true;
					Debug.LogException(e);
					return;
				}
				if (c.done)
					return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
						c.done = true;
					continue;
				}
				object yielded = top.Current;
				c.waitFrame = Time.frameCount;
				c.waitFor = null;
				if (yielded is WaitForSeconds)
				{
					c.wait = Coroutine.Wait.Seconds;
					c.waitUntil = Time.TimeNow + ((WaitForSeconds)yielded).seconds;
				}
				else if (yielded is WaitForFixedUpdate)
					c.wait = Coroutine.Wait.FixedUpdate;
				else if (yielded is WaitForEndOfFrame)
					c.wait = Coroutine.Wait.EndOfFrame;
				else if (yielded is Coroutine)
				{
					c.wait = Coroutine.Wait.Routine;
					c.waitFor = yielded;
				}
				else if (yielded is AsyncOperation)
				{
					c.wait = Coroutine.Wait.Operation;
					c.waitFor = yielded;
				}
				else if (yielded is IEnumerator)
				{
					c.stack.Push((IEnumerator)yielded);
					continue;
				}
				else
					c.wait = Coroutine.Wait.NextFrame;
				return;
			}
		}
	}
}
