/*
 * Clears and reports on every singleton from SingletonsManager.Enumerate that implements IPool,
 * skipping the others. Usage appends one entry per pool to three caller-supplied lists, keeping
 * them in parallel. UsageNiceFormat calls Usage with fresh lists and turns each entry into one
 * text line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Shared.Pool
{
	public static class PoolManager
	{
		public static void Clear()
		{
			foreach (var singleton in SingletonsManager.Enumerate())
			{
				var p = singleton as IPool;
				if (p != null)
				{
					p.Clear();
				}
			}
		}

		/// <summary>
		/// The lists are only appended to, so entries already in them remain. The returned count is
		/// the number of pools seen in this call, not the length of the lists.
		/// </summary>
		public static Int32 Usage(List<String> outPoolNames, List<Int32> outPoolMemUsage, List<Boolean> outIsInBytes)
		{
			int count = 0;
			foreach(var singleton in SingletonsManager.Enumerate())
			{
				IPool p = singleton as IPool;
				if (p != null)
				{
					++count;
					bool inBytes;
					var usage = p.Usage(out inBytes);
					outPoolNames.Add(p.ToString());
					outPoolMemUsage.Add(usage);
					outIsInBytes.Add(inBytes);
				}
			}
			return count;
		}

		public static String UsageNiceFormat()
		{
			List<string> names = new List<string>();
			List<int> usage = new List<int>();
			List<bool> isInBytes = new List<bool>();
			// Fresh lists keep index i aligned across all three lists. For example, a pool
			// reporting 2048 in bytes prints as "Name: 2048 of bytes".
			int count = Usage(names, usage, isInBytes);
			
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < count; ++i)
			{
				b.AppendLine(names[i] + ": " + usage[i] + " of " + (isInBytes[i] ? "bytes" : "elements"));
			}
			return b.ToString();
		}
	}
}
