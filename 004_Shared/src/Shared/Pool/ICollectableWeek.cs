/*
 * Declares a single Reset method with no parameters.
 */
namespace Shared.Pool
{
	public interface ICollectableWeek
	{
		void Reset();
	}
}
