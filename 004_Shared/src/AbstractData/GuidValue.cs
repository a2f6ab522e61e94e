/*
 * Holds a Guid and converts it to and from text, reporting ValueType.Guid.
 */
using System;
using UnityEngine;

namespace AbstractData
{
    public class GuidValue : DataValue<Guid>
    {
        public GuidValue()
        {
        }

        public GuidValue(Guid guid) : base(guid)
        {
        }

        public override ValueType ValueType
        {
            get
            {
                return ValueType.Guid;
            }
        }

        public override string Serialize()
        {
            return Data.ToString();
        }

        /// <summary>
        /// Text written by Serialize parses back through the Guid constructor; text it rejects with
        /// FormatException makes this return false without calling TrySetData.
        /// </summary>
        public override bool Deserialze(string data)
        {
            Guid guid;
            try
            {
                guid = new Guid(data);
            }
            catch (FormatException)
            {
                return false;
            }
            return TrySetData(guid);
        }

        protected override bool IsEqualTo(Guid data)
        {
            return Data == data;
        }
    }
}
