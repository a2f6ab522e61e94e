/*
 * Records named integer measurements per monitor into double-buffered histories. Event,
 * SingleEvent and PeriodicEvent can be called from any thread and append under the monitor's spin
 * lock. ShowEvents, used by the manager's service pass, swaps the live and previous dictionaries,
 * so the reader gets a fixed set while recording goes on. Samples that arrive less than 10 ms
 * after an entry's first sample are folded into that entry as an average.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace RemoteProfiler
{
  public enum EventType : byte
  {
    STATIC = 0,
    PERIODIC = 1
  };

  /// <summary>
  /// Stores a sum and a count, so merged samples report their integer average: 4 and 6 give 10 / 2
  /// = 5, while 4 and 5 give 9 / 2 = 4.
  /// </summary>
  public struct EventData
  {
    public EventData(DateTime time, int value) : this(time, value, 1)
    {
    }

    private EventData(DateTime time, int value, int count)
    {
      Time = time;
      mValue = value;
      mCount = count;
    }

    public int Value
    {
      get
      {
        return mValue / mCount;
      }
    }

    public readonly DateTime Time;

    public EventData Merge(int value)
    {
      return new EventData(Time, mValue + value, mCount + 1);
    }

    private readonly int mValue;
    private readonly int mCount;
  }

  /// <summary>
  /// The struct holds a reference to its list, so copies taken out of a dictionary still add to the
  /// same History.
  /// </summary>
  public struct EventHistory
  {
    public EventHistory(string name, EventType type)
    {
      Name = name;
      Type = type;
      History = new List<EventData>();
    }

    public void AddData(DateTime time, int data)
    {
      int count = History.Count;
      if(0 < count)
      {
        int minTStepMs = 10;
        // The comparison is against the entry's first sample time, which Merge keeps, so one entry
        // covers at most 10 ms from its start.
        if((time - History[count - 1].Time).TotalMilliseconds < minTStepMs)
        {
          History[count - 1] = History[count - 1].Merge(data);
          return;
        }
      }

      History.Add(new EventData(time, data));
    }

    public void Clear()
    {
      History.Clear();
    }

    public readonly string Name;
    public readonly EventType Type;
    public readonly List<EventData> History;
  }

  public abstract class Monitor : IDisposable
  {
    protected Monitor(bool isActive)
    {
      mIsActive = isActive;
      if(mIsActive)
      {
        mLock = new SpinLock();
        mTimers = new Dictionary<string, Stopwatch>();
        mEvents = new Dictionary<string, EventHistory>();
        mEventsPrev = new Dictionary<string, EventHistory>();
      }
    }

    public bool IsActive
    {
      get
      {
        return mIsActive;
      }
    }

    public void SingleEvent(string name, double value)
    {
      if(mIsActive)
      {
        // Values are truncated to int. The event type is set by the first call for a name, so a
        // name first used by Event stays PERIODIC even when later given to SingleEvent.
        Event(name, EventType.STATIC, Shared.HighResDateTime.UtcNow, (int)value);
      }
    }

    public void Event(string name, double value)
    {
      Event(name, Shared.HighResDateTime.UtcNow, value);
    }

    public void Event(string name, DateTime time, double value)
    {
      if(mIsActive)
      {
        Event(name, EventType.PERIODIC, time, (int)value);
      }
    }

    /// <summary>
    /// Reports the milliseconds since the previous call with the same name. The first call finds a
    /// new, stopped timer and reports 0.
    /// </summary>
    public void PeriodicEvent(string name)
    {
      if(mIsActive)
      {
        Stopwatch timer = GetTimer(name);
        int value;
        lock(timer)
        {
          value = (int)timer.ElapsedMilliseconds;
          timer.Reset();
          timer.Start();
        }

        Event(name, EventType.PERIODIC, Shared.HighResDateTime.UtcNow, value);
      }
    }

    private Stopwatch GetTimer(string name)
    {
      bool lockTaken = false;
      try
      {
        mLock.Enter(ref lockTaken);
        Stopwatch timer;
        if(!mTimers.TryGetValue(name, out timer))
        {
          timer = new Stopwatch();
          mTimers.Add(name, timer);
        }
        return timer;
      }
      finally
      {
        if(lockTaken)
        {
          mLock.Exit();
        }
      }
    }

    private void Event(string name, EventType type, DateTime time, int value)
    {
      bool lockTaken = false;
      try
      {
        mLock.Enter(ref lockTaken);
        EventHistory events;
        if(!mEvents.TryGetValue(name, out events))
        {
          events = new EventHistory(name, type);
          mEvents.Add(name, events);
        }
        // events is a copy, but AddData changes the shared list, so nothing has to be written back
        // to the dictionary.
        events.AddData(time, value);
      }
      finally
      {
        if(lockTaken)
        {
          mLock.Exit();
        }
      }
    }

    /// <summary>
    /// The histories cleared here are the ones returned by the previous call, so a caller can use a
    /// result only until the next call. Clearing happens outside the lock because recording writes
    /// only to mEvents.
    /// </summary>
    protected Dictionary<string, EventHistory> ShowEvents()
    {
      if(mIsActive)
      {
        foreach(EventHistory eventHistory in mEventsPrev.Values)
        {
          eventHistory.Clear();
        }

        bool lockTaken = false;
        try
        {
          mLock.Enter(ref lockTaken);
          Dictionary<string, EventHistory> tmp = mEvents;
          mEvents = mEventsPrev;
          mEventsPrev = tmp;
        }
        finally
        {
          if(lockTaken)
          {
            mLock.Exit();
          }
        }
      }

      return mEventsPrev;
    }

    /// <summary>
    /// The flag stops a repeated Dispose from queueing the monitor for removal a second time.
    /// </summary>
    public void Dispose()
    {
      if(mIsActive && !mIsDisposed)
      {
        mIsDisposed = true;
        Manager.Free(this);
      }
    }

    private SpinLock mLock;
    private readonly Dictionary<string, Stopwatch> mTimers;
    private Dictionary<string, EventHistory> mEvents;
    private Dictionary<string, EventHistory> mEventsPrev;
    private bool mIsDisposed;
    private readonly bool mIsActive;
  }
}
