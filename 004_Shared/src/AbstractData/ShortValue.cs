/*
 * Holds a short, converted to text with ToString and back with short.TryParse under
 * ValueType.Short.
 */
using UnityEngine;

namespace AbstractData
{
    public class ShortValue : DataValue<short>
    {
        public ShortValue()
        {
        }

        public ShortValue(short value) : base(value)
        {
        }

        public override ValueType ValueType
        {
            get
            {
                return ValueType.Short;
            }
        }

        public override string Serialize()
        {
            return Data.ToString();
        }

        public override bool Deserialze(string data)
        {
            short value;
            // Text outside -32768 to 32767, such as "40000", fails to parse, so false is returned
            // and TrySetData is never called.
            if (short.TryParse(data, out value))
            {
                return TrySetData(value);
            }

            return false;
        }

        protected override bool IsEqualTo(short data)
        {
            return Data == data;
        }
    }
}
