/*
 * Holds a string whose serialized form is the string itself, reporting ValueType.String;
 * FolderPathValue reuses it by overriding only ValueType.
 */
using UnityEngine;

namespace AbstractData
{
    public class StringValue : DataValue<string>
    {
        public StringValue()
        {
        }

        public StringValue(string value) : base(value)
        {
        }

        public override ValueType ValueType
        {
            get
            {
                return ValueType.String;
            }
        }

        public override string Serialize()
        {
            return Data;
        }

        public override bool Deserialze(string data)
        {
            // Any input, null included, goes straight to TrySetData with no parsing step.
            return TrySetData(data);
        }

        protected override bool IsEqualTo(string data)
        {
            return Data == data;
        }
    }
}
