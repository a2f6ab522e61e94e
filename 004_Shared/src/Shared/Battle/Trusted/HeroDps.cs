/*
 * Damage a hero deals (outgoing) and takes (incoming), as damage per second over a short and a
 * long window ending at the latest hit. The Max* values are the highest rates seen since the last
 * AfterSerialize, which a debug blueprint calls once it has taken them.
 */
using System.Collections.Generic;

namespace Shared.Battle.Trusted
{
	public class HeroDps
	{
		private struct Hit
		{
			public Time Time;
			public float Damage;
		}

		private readonly DeltaTime mShortWindow;
		private readonly DeltaTime mLongWindow;
		private readonly List<Hit> mOutgoing = new List<Hit>();
		private readonly List<Hit> mIncoming = new List<Hit>();

		public HeroDps(DeltaTime shortWindow, DeltaTime longWindow)
		{
			DBG.Diagnostics.Assert(shortWindow > DeltaTime.Zero && longWindow >= shortWindow);
			mShortWindow = shortWindow;
			mLongWindow = longWindow;
		}

		public float MaxShortOutgoingDps { get; private set; }
		public float MaxLongOutgoingDps { get; private set; }
		public float MaxShortIncomingDps { get; private set; }
		public float MaxLongIncomingDps { get; private set; }

		public void AddOutgoing(Time time, float damage)
		{
			float shortDps, longDps;
			Add(mOutgoing, time, damage, out shortDps, out longDps);
			if (shortDps > MaxShortOutgoingDps) MaxShortOutgoingDps = shortDps;
			if (longDps > MaxLongOutgoingDps) MaxLongOutgoingDps = longDps;
		}

		public void AddIncoming(Time time, float damage)
		{
			float shortDps, longDps;
			Add(mIncoming, time, damage, out shortDps, out longDps);
			if (shortDps > MaxShortIncomingDps) MaxShortIncomingDps = shortDps;
			if (longDps > MaxLongIncomingDps) MaxLongIncomingDps = longDps;
		}

		/// <summary>
		/// Starts the maxima again from zero; the hits in the windows are kept.
		/// </summary>
		public void AfterSerialize()
		{
			MaxShortOutgoingDps = 0f;
			MaxLongOutgoingDps = 0f;
			MaxShortIncomingDps = 0f;
			MaxLongIncomingDps = 0f;
		}

		private void Add(List<Hit> hits, Time time, float damage, out float shortDps, out float longDps)
		{
			hits.Add(new Hit { Time = time, Damage = damage });
			// Hits older than the long window can no longer count.
			int drop = 0;
			while (drop < hits.Count && time - hits[drop].Time > mLongWindow)
				++drop;
			hits.RemoveRange(0, drop);

			float shortSum = 0f, longSum = 0f;
			for (int i = 0; i < hits.Count; ++i)
			{
				longSum += hits[i].Damage;
				if (time - hits[i].Time <= mShortWindow)
					shortSum += hits[i].Damage;
			}
			shortDps = shortSum / (float)mShortWindow.Seconds;
			longDps = longSum / (float)mLongWindow.Seconds;
		}
	}
}
