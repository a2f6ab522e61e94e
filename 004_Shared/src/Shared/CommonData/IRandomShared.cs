/*
 * The random numbers of a battle. Both sides of a battle draw from generators made with the same
 * seed, so they must give the same numbers on every runtime; see RandomDotNet4.
 */
namespace Shared.CommonData
{
	public interface IRandomShared
	{
		/// <summary>
		/// A number from 0 up to int.MaxValue, not included.
		/// </summary>
		int Next();

		/// <summary>
		/// A number from 0 up to maxValue, not included; 0 when maxValue is 0.
		/// </summary>
		int Next(int maxValue);

		/// <summary>
		/// A number from minValue up to maxValue, not included; minValue when they are equal.
		/// </summary>
		int Next(int minValue, int maxValue);

		/// <summary>
		/// A number from 0.0 up to 1.0, not included.
		/// </summary>
		double NextDouble();
	}
}
