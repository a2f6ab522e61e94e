/*
 * BasicProbe records named deltas of a sampled value. Begin clears the entries and takes a
 * baseline. Each Probe(name) stores the change since the previous sample and then moves the
 * current value forward. ToString prints the total since Begin, followed by each entry.
 * MemoryProbe samples the managed heap in MiB, and TimeProbe samples Unity's real time since
 * startup.
 */
using System;

namespace DBG
{
	internal abstract class BasicProbe
	{
		private System.Collections.Generic.Dictionary<string, double> data = new System.Collections.Generic.Dictionary<string, double>();
		private double curValue;
		private double startValue;
		
		
	    protected BasicProbe()
	    {
	    }
		
		public void Clear()
		{
			data.Clear();
			curValue = 0;
			startValue = 0;
		}
		
		public virtual void Begin()
		{
			Clear();
			curValue = GetValue();
			startValue = curValue;			
		}
		
		protected abstract double GetValue();
	
		public void Probe(string name)
		{
			double newValue = GetValue();
			// Reusing a name overwrites its earlier delta, but the total still counts it. Example:
			// samples 10, 12.5, 13 with Probe("a") then Probe("b") give a=2.5, b=0.5 and <TOTAL>
			// 3.
			data[name] = newValue - curValue;
			curValue = newValue;					
		}
	    
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendLine("<TOTAL>: " + (curValue - startValue));
			foreach (System.Collections.Generic.KeyValuePair<string, double> kv in data) {
				sb.AppendLine(kv.Key + ": " + kv.Value);
			}
			return sb.ToString();
		}
	}
	
	internal class MemoryProbe : BasicProbe {
		public override void Begin()
		{
			// Collecting first keeps pending garbage out of the baseline that base.Begin takes.
			GC.Collect();
			base.Begin();
		}
		protected override double GetValue()
		{
			long used = GC.GetTotalMemory(true);
			// GetTotalMemory(true) also waits for a collection before measuring. Example: 3145728
			// bytes gives 3.0.
			return ((double)used) / (1024*1024);
		}
	}

	internal class TimeProbe : BasicProbe {
		protected override double GetValue()
		{
			return UnityEngine.Time.realtimeSinceStartup;
		}
	}
}
