/*
 * Tags that mark the kind of each node in the binary JSON form.
 */
using System;

#pragma warning disable 0642, 0162

namespace I2.Loc.SimpleJSON
{
    public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}
}
