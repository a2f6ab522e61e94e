/*
 * Provides hooks for counting debug events. Because of Conditional, calls to Inc, Dec and Nullify
 * are removed from callers, arguments included, unless DBG_STUFF is defined, and their bodies are
 * empty.
 */
namespace DBG
{
	using System;
	using System.Diagnostics;
	public class EventCounter
	{
		public EventCounter()
		{
		}
		
		[Conditional("DBG_STUFF")]
		public static void Inc(string sEventName, Delegate callback) 
		{
		}
		
		[Conditional("DBG_STUFF")]
		public static void Dec(string sEventName, Delegate callback) 
		{
		}
		
		[Conditional("DBG_STUFF")]		
		public static void Nullify(string sEventName) 
		{			
		}
		
	    /// <summary>
	    /// Always returns an empty string.
	    /// </summary>
	    public static string DumpStatistics()
	    {
			string sStats = string.Empty;
						
			return sStats;
	    }
	}	
}
