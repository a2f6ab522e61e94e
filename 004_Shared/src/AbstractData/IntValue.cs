/*
 * Holds an int, writing it with ToString and reading it back with int.TryParse under
 * ValueType.Int.
 */
using UnityEngine;

namespace AbstractData
{
    public class IntValue : DataValue<int>
    {
        public IntValue()
        {
        }

        public IntValue(int value) : base(value)
        {
        }

        public override ValueType ValueType
        {
            get
            {
                return ValueType.Int;
            }
        }

        public override string Serialize()
        {
            return Data.ToString();
        }

        public override bool Deserialze(string data)
        {
            int value;
            // Unparseable or out-of-range text, such as "abc" or "3000000000", returns false
            // before TrySetData runs, so the held value is left alone.
            if (int.TryParse(data, out value))
            {
                return TrySetData(value);
            }

            return false;
        }

        protected override bool IsEqualTo(int data)
        {
            return Data == data;
        }
    }
}
