/*
 * Helpers for calls into the Android plugins.
 */
using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    public static class AndroidUtil
    {
        /// <summary>The strings as the Java String[] a plugin method takes.</summary>
        public static string[] JavaArrayFromCSharp(IEnumerable<string> items)
        {
            return items.ToArray();
        }
    }
}
