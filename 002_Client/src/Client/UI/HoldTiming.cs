/*
 * How a held plus or minus button repeats (PRITANORPlusMinusButtonGroup):
 * the repeat interval in seconds and the steps by the number of repeats held.
 */
using System;
using System.Collections.Generic;

namespace Client.UI
{
	[Serializable]
	public class HoldTiming
	{
		public float stepTime;
		public List<Timing> timings;
	}
}
