/*
 * Produces values of T; out makes it covariant, so a producer of a derived type converts to a
 * producer of its base.
 */
namespace Shared
{
	public interface IObjectProducer<out T>
	{
		T Produce();
	}
}
