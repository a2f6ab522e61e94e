/*
 * Lookups over collections that the collection types do not offer themselves.
 */
using System;
using System.Collections.Generic;

public static class CollectionUtils
{
	/// <summary>
	/// Finds the value of the first pair whose key equals one of the keys, ignoring case.
	/// </summary>
	public static bool DictionatyTryGetValueNonCaseKey(IEnumerator<KeyValuePair<string, string>> pairs, string[] keys, out string value)
	{
		while (pairs.MoveNext())
		{
			foreach (var key in keys)
			{
				if (string.Equals(pairs.Current.Key, key, StringComparison.OrdinalIgnoreCase))
				{
					value = pairs.Current.Value;
					return true;
				}
			}
		}
		value = null;
		return false;
	}
}
