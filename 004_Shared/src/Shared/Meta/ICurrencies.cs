/*
 * Four currency amounts (hard, soft, uncom and rare) with sign tests and comparisons against
 * another set.
 */
namespace Shared.Meta
{
	public interface ICurrencies
	{
		int HardValue { get; }
		int SoftValue { get; }
		int UncomValue { get; }
		int RareValue { get; }
		bool IsZero();
		bool IsPositive();
		bool IsNegative();
		bool IsLessOrEqualThan( ICurrencies other );
		bool IsGreaterOrEqualThan( ICurrencies other );
		/// <summary>
		/// Arithmetic returns a Currencies value rather than void, and Multiply accepts either an
		/// int or a float factor.
		/// </summary>
		Currencies Add( ICurrencies value );
		Currencies Sub( ICurrencies value );
		Currencies Multiply( int value );
		Currencies Multiply( float value );
	}
}
