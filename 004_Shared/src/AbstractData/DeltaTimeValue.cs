/*
 * Wraps a DeltaTime as a data value serialized as its whole millisecond count in decimal, parsed
 * back with int.TryParse, and compared with the type's equality operator.
 */
using System;
using Shared;

namespace AbstractData
{
	public class DeltaTimeValue : DataValue<DeltaTime>
	{
		public override ValueType ValueType 
		{
			get { return AbstractData.ValueType.DeltaTime; }
		}
		
		public DeltaTimeValue()
		{
		}
		
		public DeltaTimeValue(DeltaTime value) : base(value)
		{
		}
		
		public override string Serialize ()
		{
			return Data.MilliSeconds.ToString();
		}
		
		public override bool Deserialze (string data)
		{
			int value;
			if (int.TryParse(data, out value))
			{
				return TrySetData(DeltaTime.FromMiliseconds(value));
			}
			// Non-numeric or out-of-range text returns false without calling TrySetData.
			return false;
		}
		
		protected override bool IsEqualTo (DeltaTime data)
		{
			return Data == data;
		}
	}
}
