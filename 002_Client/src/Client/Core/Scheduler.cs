/*
 * Calls methods later: once after a delay (Schedule) or again and again at an interval
 * (ScheduleUpdate; 0 means every tick). The owner ticks it with the time passed. A method
 * scheduled twice keeps its first schedule; Unschedule drops it, UnscheduleAllByTarget drops every
 * method of one object.
 */
using System;
using System.Collections.Generic;

namespace Client.Core
{
	public class Scheduler
	{
		private class Entry
		{
			public Action Callback;
			public float Interval;
			public float Left;
			public bool Repeat;
			public bool Removed;
		}

		private readonly List<Entry> mEntries = new List<Entry>();

		public void Schedule(Action callback, float delay)
		{
			Add(callback, delay, false);
		}

		public void ScheduleUpdate(Action callback, float interval)
		{
			Add(callback, interval, true);
		}

		/// <summary>
		/// With warnIfMissing a method that was not scheduled is logged.
		/// </summary>
		public void Unschedule(Action callback, bool warnIfMissing = true)
		{
			bool found = false;
			foreach (var entry in mEntries)
			{
				if (!entry.Removed && entry.Callback == callback)
				{
					entry.Removed = true;
					found = true;
				}
			}
			if (!found && warnIfMissing)
				Log.w("Scheduler: {0} was not scheduled", callback.Method.Name);
		}

		public void UnscheduleAllByTarget(object target)
		{
			foreach (var entry in mEntries)
			{
				if (entry.Callback.Target == target)
					entry.Removed = true;
			}
		}

		public void UnscheduleAll()
		{
			foreach (var entry in mEntries)
				entry.Removed = true;
		}

		/// <summary>
		/// Runs what is due. A method scheduled while ticking waits for the next tick.
		/// </summary>
		public void Update(float deltaTime)
		{
			var due = new List<Entry>();
			foreach (var entry in mEntries)
			{
				if (entry.Removed)
					continue;
				entry.Left -= deltaTime;
				if (entry.Left <= 0f)
					due.Add(entry);
			}
			foreach (var entry in due)
			{
				if (entry.Removed)
					continue;
				if (entry.Repeat)
					entry.Left += Math.Max(entry.Interval, -entry.Left);
				else
					entry.Removed = true;
				entry.Callback();
			}
			mEntries.RemoveAll(e => e.Removed);
		}

		private void Add(Action callback, float time, bool repeat)
		{
			foreach (var entry in mEntries)
			{
				if (!entry.Removed && entry.Callback == callback)
					return;
			}
			mEntries.Add(new Entry { Callback = callback, Interval = time, Left = time, Repeat = repeat });
		}
	}
}
