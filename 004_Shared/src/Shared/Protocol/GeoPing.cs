/*
 * Carries a list of ping measurements, each a short ping value paired with an address string,
 * serialized as one array of Entry records. GeoPing.validate accepts only 1 to MAX_COUNT entries,
 * then requires every Entry to pass its own validate and stops at the first failure.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class GeoPing : IDataStruct
    {
        public const int MAX_COUNT = 10;

        public Entry[] data;
        
        public GeoPing()
        {
        }

        public GeoPing(Entry[] data)
        {
            this.data = data;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref data);
            return true;
        }

        public bool validate()
        {
            // Null, empty and over-long lists fail before any entry is inspected: 10 entries pass
            // this check, 11 do not.
            if (data == null || data.Length == 0 || data.Length > MAX_COUNT)
            {
                return false;
            }

            for (int i = 0; i < data.Length; ++ i)
            {
                if (!data[i].validate())
                {
                    return false;
                }
            }

            return true;
        }

        public class Entry : IDataStruct
        {
            public const int MAX_IP_LENGTH = 40;
            public const int MIN_IP_LENGTH = 7;

            public short ping;
            public string ip;

            public Entry()
            {

            }

            public Entry(short ping, string ip)
            {
                this.ping = ping;
                this.ip = ip;
            }

            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref ping);
                dst.Add(ref ip);
                return true;
            }

            public bool validate()
            {
                if (ping < 0 || ip == null || ip.Length > MAX_IP_LENGTH)
                {
                    return false;
                }

                // Comparing the trimmed and untrimmed lengths rejects leading or trailing
                // whitespace. A 7-character string passes, but the same string with a leading
                // space is 8 long, trims to 7, and fails.
                int length = ip.Trim().Length;
                return ip.Length == length && length >= MIN_IP_LENGTH;
            }
        }
    }
}
