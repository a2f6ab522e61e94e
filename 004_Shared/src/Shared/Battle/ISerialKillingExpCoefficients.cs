/*
 * Gives the number of serial-kill coefficients and a float coefficient for an int id.
 */
namespace Shared.Battle
{
	public interface ISerialKillingExpCoefficients
	{
		int GetSerialCoeffsCount { get; }

		float GetCoefficient(int id);
    }
}
