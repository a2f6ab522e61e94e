/*
 * Provides an attribute and static hooks for counting object instances. Probe and FreezeStatistics
 * are dropped from callers without DBG_STUFF, and both dump methods return an empty string.
 */
namespace DBG
{
	using System;
	using System.Diagnostics;
	
	public class InstanceCounter: Attribute
	{
		public InstanceCounter()
		{
		}
		
		[Conditional("DBG_STUFF")]
		public static void Probe(object obj) {
		}
		
	    public static string DumpStatistics()
	    {
			string sStats = string.Empty;
						
			return sStats;
	    }
		
		[Conditional("DBG_STUFF")]
		public static void FreezeStatistics() {
		}
		
		public static string DumpFreezedStatistics()
		{
			string sStats = string.Empty;
						
			return sStats;
		}
	}
}
