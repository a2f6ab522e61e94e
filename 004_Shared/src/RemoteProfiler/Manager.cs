/*
 * Runs the network side of the profiler: Enable starts a TCP listener, NewMonitor registers
 * monitors, and Service, called repeatedly from one thread, does all socket and transfer work. At
 * most every half second, Service accepts waiting viewers and snapshots the monitor list. It then
 * drains each monitor's buffered events into length-prefixed ProtocolMessage frames and writes the
 * same bytes to every viewer, dropping any viewer whose write fails. With no viewers the drained
 * events are thrown away, so buffers stay bounded. Monitors passed to Free are queued under their
 * own lock and leave the list only at the end of the next pass.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Threading;

namespace RemoteProfiler
{
  public class Manager
  {
    public static bool IsEnabled
    {
      get
      {
        return mIsActive;
      }
    }

    /// <summary>
    /// Returns whether the listener is running. If profiling is already enabled, the port argument
    /// is not used. If the bind fails, the flag is reset so a later call can try again.
    /// </summary>
    public static bool Enable(int port)
    {
      if(!mIsActive)
      {
        mIsActive = true;
        try
        {
          mTcpListener = new TcpListener(IPAddress.Any, port);
          // A backlog of 3 limits how many connections can wait between Service passes.
          mTcpListener.Start(3);
        }
        catch(Exception exc)
        {
          Log.wtf(exc);
          mIsActive = false;
        }
      }

      return IsEnabled;
    }

    public static void Terminate()
    {
      if(mIsActive)
      {
        mIsActive = false;
        try
        {
          mTcpListener.Stop();
        }
        catch(Exception exc)
        {
          Log.wtf(exc);
        }

        for(int i = 0; i < mTcpClients.Count; ++i)
        {
          mTcpClients[i].Close();
        }
        mTcpClients.Clear();
        mTcpClientStreams.Clear();
      }
    }

    /// <summary>
    /// Gives a monitor that records nothing and is never registered with the manager.
    /// </summary>
    public static Monitor VoidMonitor()
    {
      return new MonitorImpl(string.Empty, false);
    }

    /// <summary>
    /// The active flag is fixed when the monitor is built, so a monitor made before Enable stays
    /// inert even after profiling starts, and it is never sent.
    /// </summary>
    public static Monitor NewMonitor(string monitorName)
    {
      MonitorImpl monitor = new MonitorImpl(monitorName, mIsActive);
      if(mIsActive)
      {
        bool lockTaken = false;
        try
        {
          mMonitorsLock.Enter(ref lockTaken);
          mMonitors.Add(monitor);
        }
        finally
        {
          if(lockTaken)
          {
            mMonitorsLock.Exit();
          }
        }
      }

      return monitor;
    }

    /// <summary>
    /// Removal is deferred to the end of Service, so the list is not changed while a pass works
    /// from its snapshot. The type check passes over Monitor subclasses that this class did not
    /// create.
    /// </summary>
    public static void Free(Monitor monitor)
    {
      if(mIsActive)
      {
        bool lockTaken = false;
        try
        {
          mToRemoveLock.Enter(ref lockTaken);
          MonitorImpl m = monitor as MonitorImpl;
          if(m != null)
          {
            mToRemove.Add(m);
          }
        }
        finally
        {
          if(lockTaken)
          {
            mToRemoveLock.Exit();
          }
        }
      }
    }

    private class MonitorImpl : Monitor
    {
      public readonly string Name;

      public MonitorImpl(string name, bool isActive) : base(isActive)
      {
        Name = name;
      }

      /// <summary>
      /// Swaps the monitor's buffers and returns the events recorded since the previous swap. An
      /// inactive monitor gets null from ShowEvents, which is turned into an empty array here.
      /// </summary>
      public IEnumerable<EventHistory> CollectData()
      {
        Dictionary<string, EventHistory> res = ShowEvents();
        if(res != null)
        {
          return res.Values;
        }
        else
        {
          return new EventHistory[0];
        }
      }

      public void ClearData()
      {
        ShowEvents();
      }
    }

    /// <summary>
    /// Frames a message as a 3-byte big-endian length followed by the body. Zero bytes are written
    /// first and then patched in the stream's own buffer once the body size is known; for example,
    /// a 300-byte body gives 0x00 0x01 0x2C.
    /// </summary>
    private static void Serialize(ProtocolMessage message, MemoryStream stream)
    {
      int sizePos = (int)stream.Position;
      stream.WriteByte(0);
      stream.WriteByte(0);
      stream.WriteByte(0);

      message.Serialize(stream);

      int size = (int)stream.Position - sizePos - 3;

      byte[] buffer = stream.GetBuffer();
      buffer[sizePos] = (byte)((size & 0xFF0000) >> 16);
      buffer[sizePos + 1] = (byte)((size & 0x00FF00) >> 8);
      buffer[sizePos + 2] = (byte)((size & 0x0000FF));
    }

    public static void Service()
    {
      if(mIsActive)
      {
        DateTime utcNow = DateTime.UtcNow;

        // The stamp is taken before the work, so the half-second period is measured from the start
        // of one pass to the start of the next.
        if((utcNow - mLastServiceTime).TotalSeconds > SERICE_TIMEOUT)
        {
          mLastServiceTime = utcNow;

          // Accepts every connection queued since the last pass. A client and its stream are kept
          // at the same index in the two lists, and the removal below relies on that.
          while(mTcpListener.Pending())
          {
            try
            {
              TcpClient client = mTcpListener.AcceptTcpClient();
              NetworkStream stream = client.GetStream();

              mTcpClients.Add(client);
              mTcpClientStreams.Add(stream);
            }
            catch (Exception e)
            {
              Log.wtf("Problem during remote profiler client connections (Harmless)", e);
            }
          }

          // Copied under the lock so that NewMonitor on another thread cannot change the list
          // while this pass walks it without the lock.
          List<MonitorImpl> monitors;
          {
            bool lockTaken = false;
            try
            {
              mMonitorsLock.Enter(ref lockTaken);
              monitors = new List<MonitorImpl>(mMonitors);
            }
            finally
            {
              if(lockTaken)
              {
                mMonitorsLock.Exit();
              }
            }
          }

          if(0 < mTcpClients.Count)
          {
            MemoryStream memStream = new MemoryStream();
            int count = monitors.Count;
            for(int j = 0; j < count; ++j)
            {
              string monitorName = monitors[j].Name;
              foreach(EventHistory eventHistory in monitors[j].CollectData())
              {
                List<EventData> events = eventHistory.History;
                // Histories cleared by an earlier swap keep their names in the dictionary;
                // skipping empty ones avoids sending empty messages.
                if(0 < events.Count)
                {
                  int[] values = new int[events.Count];
                  double[] times = new double[events.Count];
                  for(int i = 0; i < events.Count; ++i)
                  {
                    EventData e = events[i];
                    values[i] = e.Value;
                    // Seconds since the class was loaded, truncated to whole milliseconds: 1.23456
                    // s becomes (int)1234.56 = 1234, then 1234 / 1000.0 = 1.234.
                    times[i] = (int)((e.Time - mServiceStartTime).TotalSeconds * c_ServerTimeFixer) / c_ServerTimeFixer;
                  }

                  ProtocolMessage message = new ProtocolMessage(monitorName, eventHistory.Type, eventHistory.Name, values, times);
                  Serialize(message, memStream);
                }
              }
            }

            if(0 < memStream.Length)
            {
              // Only the first Length bytes are valid, because the array from GetBuffer can be
              // longer.
              byte[] buffer = memStream.GetBuffer();
              // Walks backwards so that RemoveAt never shifts a client that is still to be
              // visited.
              for(int i = mTcpClients.Count - 1; 0 <= i; --i)
              {
                bool ok = true;
                try
                {
                  mTcpClientStreams[i].Write(buffer, 0, (int)memStream.Length);
                }
                catch (Exception)
                {
                  ok = false;
                }

                if(!ok)
                {
                  mTcpClients[i].Close();
                  mTcpClients.RemoveAt(i);
                  mTcpClientStreams.RemoveAt(i);
                }
              }
            }
          }
          else
          {
            // With no viewer connected, each monitor is still drained so that its event buffers do
            // not grow without bound.
            int count = monitors.Count;
            for(int j = 0; j < count; ++j)
            {
              monitors[j].ClearData();
            }
          }

          // The two locks are never held together: pending removals are copied out first, and only
          // then is the monitor list locked.
          List<MonitorImpl> toRemove = null;
          {
            bool lockTaken = false;
            try
            {
              mToRemoveLock.Enter(ref lockTaken);

              if(0 < mToRemove.Count)
              {
                toRemove = new List<MonitorImpl>(mToRemove);
                mToRemove.Clear();
              }
            }
            finally
            {
              if(lockTaken)
              {
                mToRemoveLock.Exit();
              }
            }
          }

          if(toRemove != null)
          {
            bool lockTaken = false;
            try
            {
              mMonitorsLock.Enter(ref lockTaken);
              foreach(MonitorImpl m in toRemove)
              {
                bool removed = mMonitors.Remove(m);
                // This assert fails if the same monitor entered the removal queue twice; the
                // disposed flag in Monitor.Dispose keeps that from happening through Dispose.
                DBG.Diagnostics.Assert(removed, "ReomteProfiler monitor not found");
              }
            }
            finally
            {
              if(lockTaken)
              {
                mMonitorsLock.Exit();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// SpinLock is a struct, so these fields are not readonly; Enter and Exit must act on the field
    /// itself rather than on a copy.
    /// </summary>
    static SpinLock mMonitorsLock = new SpinLock();
    static readonly List<MonitorImpl> mMonitors = new List<MonitorImpl>();
    /// <summary>
    /// Base time for the timestamps sent to viewers.
    /// </summary>
    static readonly DateTime mServiceStartTime = DateTime.UtcNow;
    static DateTime mLastServiceTime = mServiceStartTime;
    static readonly List<TcpClient> mTcpClients = new List<TcpClient>();
    static readonly List<NetworkStream> mTcpClientStreams = new List<NetworkStream>();
    static SpinLock mToRemoveLock = new SpinLock();
    static readonly List<MonitorImpl> mToRemove = new List<MonitorImpl>();

    static TcpListener mTcpListener;
    static bool mIsActive;

    /// <summary>
    /// Minimum gap in seconds between the working parts of two Service passes.
    /// </summary>
    const double SERICE_TIMEOUT = 1.0 / 2.0; // twice per second
    const double c_ServerTimeFixer = 1000.0;
  }
}
