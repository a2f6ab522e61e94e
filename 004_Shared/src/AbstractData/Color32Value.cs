/*
 * Wraps a Color32 as a data value that round-trips through text as the eight-digit hex form of its
 * packed 32-bit value, and compares colors by that packed number.
 */
using System;
using System.Globalization;
using Shared;

namespace AbstractData
{
	public class Color32Value : DataValue<Color32>
	{
		public override ValueType ValueType 
		{
			get { return AbstractData.ValueType.Color32; }
		}
		
		public Color32Value()
		{
		}
		
		public Color32Value(Color32 value) : base(value)
		{
		}
		
		public override string Serialize ()
		{
			uint value = Data.AsUInt32();
			return value.ToString("X8");
		}
		
		public override bool Deserialze (string data)
		{
			try
			{
				// from 16 value to value
				uint decValue = uint.Parse(data, NumberStyles.HexNumber);
				return TrySetData(new Color32(decValue));
			}
			catch
			{
				// Null, empty, non-hex or overflowing text ends up here and returns false rather
				// than throwing.
				return false;
			}
		}
		
		protected override bool IsEqualTo (Color32 data)
		{
			return Data.AsUInt32() == data.AsUInt32();
		}
	}
}
