/*
 * Keeps named integer counters in three dictionaries, one per ClearFlag bucket, indexed by casting
 * the flag to int. Every mutator locks on the vTable array, and Conditional removes calls to the
 * mutators and to Clear unless DBG_STUFF is defined. Clear resets values to zero but keeps the
 * names. DumpStatistics(flag) returns an empty string, so the combined dump holds only the
 * headings.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

namespace DBG
{
	[ThreadSafe]
	public static class Statistics
	{
		public enum ClearFlag
		{
			/// <summary>
			/// COUNT is the number of buckets, not a bucket. Passing it as a flag indexes
			/// vTable[3], which is out of range for a length of 3 and throws.
			/// </summary>
			NEVER			= 0,
			PER_FRAME		= 1,
			PER_SECOND		= 2,
			COUNT			= 3,
		};
		
		static Dictionary<string, int>[] vTable;
		static Statistics() {
			vTable = new Dictionary<string, int>[(int)ClearFlag.COUNT];
			for (int i = 0; i < (int)ClearFlag.COUNT; ++i) {
				vTable[i] = new Dictionary<string, int>();
			}
		}		
		
		[Conditional("DBG_STUFF")]
		[ThreadSafe]
		public static void Clear(ClearFlag cFlag) {
			lock (vTable)
			{
				int cIndex = (int)cFlag;
				int count = vTable[cIndex].Count;
				// Keys are copied out first because assigning into a Dictionary during a foreach
				// over it invalidates the enumerator.
				string[] resetNames = new string[count];
				
				int collectionIndex = 0;
				foreach(var p in vTable[cIndex]) {
					resetNames[collectionIndex++] = p.Key;
				}
				
				collectionIndex = 0;
				for (;collectionIndex < count; ++collectionIndex) {
					vTable[cIndex][resetNames[collectionIndex]] = 0;
				}
				
			}
		}
		
		[ThreadSafe]
		[Conditional("DBG_STUFF")]
		public static void Inc(string sValueName, ClearFlag cFlag)
		{
			lock (vTable)
			{
				// A missing name is added with the delta as its value, which is the same as
				// starting from 0. Example: Change("x", 5) then Change("x", -2) leaves 3.
				if (vTable[(int)cFlag].ContainsKey(sValueName)) {
					vTable[(int)cFlag][sValueName]++;
				} else {
					vTable[(int)cFlag].Add(sValueName, 1);
				}
			}
		}
		
		[Conditional("DBG_STUFF")]
		[ThreadSafe]
		public static void Dec(string sValueName, ClearFlag cFlag)
		{
			lock (vTable)
			{
				if (vTable[(int)cFlag].ContainsKey(sValueName)) {
					vTable[(int)cFlag][sValueName]--;
				} else {
					vTable[(int)cFlag].Add(sValueName, -1);
				}
			}
		}

		[ThreadSafe]
		[Conditional("DBG_STUFF")]
		public static void Change(string sValueName, int nChange, ClearFlag cFlag)
		{
			lock (vTable)
			{
				if (vTable[(int)cFlag].ContainsKey(sValueName)) {
					vTable[(int)cFlag][sValueName] += nChange;
				} else {
					vTable[(int)cFlag].Add(sValueName, nChange);
				}
			}
		}
			
		[ThreadSafe]
		[Conditional("DBG_STUFF")]
		public static void Set(string sValueName, int nValue, ClearFlag cFlag)
		{
			lock (vTable)
			{
				if (vTable[(int)cFlag].ContainsKey(sValueName)) {
					vTable[(int)cFlag][sValueName] = nValue;
				} else {
					vTable[(int)cFlag].Add(sValueName, nValue);
				}
			}
		}

		[ThreadSafe]
		public static string DumpStatistics()
		{
			string sStats = "";
			lock(vTable)
			{
				// Buckets are printed in the order global, per second, per frame, which differs
				// from the enum order.
				sStats = "Global:\n" + DumpStatistics(ClearFlag.NEVER) +               
				"\nPer second:\n" +  DumpStatistics(ClearFlag.PER_SECOND) +
					"\nPer frame:\n" +   DumpStatistics(ClearFlag.PER_FRAME);
			}
			
			return sStats;
		}
		
		[ThreadSafe]
		public static string DumpStatistics(ClearFlag cFlag)
	    {
			string sStats = string.Empty;
						
			return sStats;
	    }

	};
}
