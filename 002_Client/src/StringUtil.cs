/// <summary>
/// Formats strings without letting a bad pattern throw, and renders integers as Roman numerals.
/// Each SafeFormat overload passes its arguments to string.Format and, if that throws for any
/// reason, returns the unformatted pattern instead. IntToRoman handles 1 to 9999 by splitting the
/// value into thousands, hundreds, tens and ones digits and looking each one up in its own
/// ten-entry table, where index 0 is empty; 1994 becomes M + CM + XC + IV = MCMXCIV, and thousands
/// above three repeat M, so 4000 is MMMM. Zero, negatives and values above 9999 come back as plain
/// decimal text.
/// </summary>
public static class StringUtil
{
	private static readonly string[] ROMAN_THOUSANDS = new string[]
	{
		string.Empty,
		"M",
		"MM",
		"MMM",
		"MMMM",
		"MMMMM",
		"MMMMMM",
		"MMMMMMM",
		"MMMMMMMM",
		"MMMMMMMMM"
	};

	private static readonly string[] ROMAN_HUNDREDS = new string[]
	{
		string.Empty,
		"C",
		"CC",
		"CCC",
		"CD",
		"D",
		"DC",
		"DCC",
		"DCCC",
		"CM"
	};

	private static readonly string[] ROMAN_TENS = new string[]
	{
		string.Empty,
		"X",
		"XX",
		"XXX",
		"XL",
		"L",
		"LX",
		"LXX",
		"LXXX",
		"XC"
	};

	private static readonly string[] ROMAN_ONES = new string[]
	{
		string.Empty,
		"I",
		"II",
		"III",
		"IV",
		"V",
		"VI",
		"VII",
		"VIII",
		"IX"
	};

	public static string SafeFormat(string str, object o1)
	{
		string result;
		try
		{
			result = string.Format(str, o1);
		}
		catch
		{
			result = str;
		}
		return result;
	}

	public static string SafeFormat(string str, object o1, object o2)
	{
		string result;
		try
		{
			result = string.Format(str, o1, o2);
		}
		catch
		{
			result = str;
		}
		return result;
	}

	public static string SafeFormat(string str, object o1, object o2, object o3)
	{
		string result;
		try
		{
			result = string.Format(str, o1, o2, o3);
		}
		catch
		{
			result = str;
		}
		return result;
	}

	public static string SafeFormat(string str, params object[] ps)
	{
		string result;
		try
		{
			result = string.Format(str, ps);
		}
		catch
		{
			result = str;
		}
		return result;
	}

	public static string IntToRoman(int value)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(5);
		if (0 < value && value <= 9999)
		{
			stringBuilder.Append(StringUtil.ROMAN_THOUSANDS[value / 1000 % 10]);
			stringBuilder.Append(StringUtil.ROMAN_HUNDREDS[value / 100 % 10]);
			stringBuilder.Append(StringUtil.ROMAN_TENS[value / 10 % 10]);
			stringBuilder.Append(StringUtil.ROMAN_ONES[value % 10]);
		}
		else
		{
			stringBuilder.Append(value.ToString());
		}
		return stringBuilder.ToString();
	}
}
