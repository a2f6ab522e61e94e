/*
 * Hands out a requested implementation class of itself, limited to IBaseUnknown types.
 */
namespace Shared.Battle {
	public interface IBaseUnknown {
		TImplementation QueryImplementator<TImplementation>() where TImplementation : class, IBaseUnknown;
	}
}
