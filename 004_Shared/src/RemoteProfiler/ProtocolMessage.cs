/*
 * Carries one event history from a monitor to a viewer and converts it to and from bytes. The
 * layout is: strings with BinaryWriter's length prefix, the type byte, an Int32 count, count Int32
 * values, then count doubles, all little-endian.
 */
using System.Text;
using System.IO;

namespace RemoteProfiler
{
  public class ProtocolMessage
  {
    public readonly string MonitorName;
    public readonly EventType EventType;
    public readonly string EventName;
    /// <summary>
    /// Serialize takes the count from Values, so Times must be at least that long.
    /// </summary>
    public readonly int[] Values;
    public readonly double[] Times;

    public ProtocolMessage(string monitorName, EventType eventType, string eventName, int[] values, double[] times)
    {
      MonitorName = monitorName;
      EventType = eventType;
      EventName = eventName;
      Values = values;
      Times = times;
    }

    /// <summary>
    /// Reads the fields in the order Serialize writes them, so it expects one frame body without
    /// the 3-byte length the manager puts in front.
    /// </summary>
    public ProtocolMessage(byte[] message)
    {
      // parse full message
      using(BinaryReader reader = new BinaryReader(new MemoryStream(message, 0, message.Length, false, false), Encoding.ASCII))
      {
        MonitorName = reader.ReadString();
        EventType = (EventType)reader.ReadByte();
        EventName = reader.ReadString();
        int count = reader.ReadInt32();
        Values = new int[count];
        Times = new double[count];
        for(int i = 0; i < count; ++i)
        {
          Values[i] = reader.ReadInt32();
        }
        for(int i = 0; i < count; ++i)
        {
          Times[i] = reader.ReadDouble();
        }
      }
    }

    public void Serialize(MemoryStream memStream)
    {
      MemoryStream cachedMemStream = new MemoryStream();
      // ASCII encoding turns characters outside its range into '?', so such names come back
      // changed.
      using(BinaryWriter memWriter = new BinaryWriter(cachedMemStream, Encoding.ASCII))
      {
        memWriter.Write(MonitorName);
        memWriter.Write((byte)EventType);
        memWriter.Write(EventName);
        int count = Values.Length;
        memWriter.Write(count);
        for(int i = 0; i < count; ++i)
        {
          memWriter.Write(Values[i]);
        }
        for(int i = 0; i < count; ++i)
        {
          memWriter.Write(Times[i]);
        }
        memStream.Write(cachedMemStream.GetBuffer(), 0, (int)cachedMemStream.Length);
      }
    }

    public override string ToString()
    {
      return MonitorName + "." + EventName;
    }
  }
}
