/*
 * Reads a unit's tag (the design tag a kill reports for the killed unit, e.g. "Elder_Roshan").
 */
using System;

namespace Shared.Utils
{
	public static class UnitTagHelper
	{
		/// <summary>
		/// Whether the tag holds the text; a null or empty tag holds nothing.
		/// </summary>
		public static bool ContainsSubstring(string tag, string substring, bool ignoreCase)
		{
			if (string.IsNullOrEmpty(tag))
				return false;
			return tag.IndexOf(substring, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}
	}
}
