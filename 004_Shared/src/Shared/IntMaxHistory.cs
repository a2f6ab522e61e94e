/*
 * Integer version of ExtremumHistory that tracks the maximum, starting from int.MinValue and
 * comparing in natural order.
 */
namespace Shared
{
	public class IntMaxHistory : ExtremumHistory<int>
	{
		public IntMaxHistory(System.TimeSpan period) : base(period) {}

		protected override void SetToMinValue(out int value)
		{
			value = int.MinValue;
		}

		protected override int Compare(int d1, int d2)
		{
			return d1.CompareTo(d2);
		}
	}
}
