/*
 * Integer version of ExtremumHistory that tracks the minimum: the starting value is int.MaxValue
 * and Compare swaps its arguments to reverse natural order.
 */
using System.Collections.Generic;

namespace Shared
{
	public class IntMinHistory : ExtremumHistory<int>
	{
		public IntMinHistory(System.TimeSpan period) : base(period) {}

		protected override void SetToMinValue(out int value)
		{
			value = int.MaxValue;
		}

		protected override int Compare(int d1, int d2)
		{
			return d2.CompareTo(d1);
		}

		/// <summary>
		/// Scans every queued value, keeping the smallest and how often it occurs. For example, 4,
		/// 2, 7, 2 gives extremum 2 and count 2, and an empty queue gives int.MaxValue and count 0.
		/// </summary>
		protected override void GetExtremum(Queue<int>.Enumerator enumerator, out int extremum, out int count)
		{
			count = 0;
			extremum = int.MaxValue;
			using (var enumerator_ = enumerator)
			{
				while (enumerator.MoveNext())
				{
					var currentValue = enumerator.Current;
					if (currentValue < extremum)
					{
						extremum = currentValue;
						count = 1;
					}
					else if (currentValue == extremum)
						++count;
				}
			}
		}
	}
}
