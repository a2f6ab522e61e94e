/*
 * Exposes a UIButtonCommand through a getter-only property.
 */
using UISystem;

namespace UISystem
{
	public interface IUIButtonCommandReceiver
	{
		UIButtonCommand Command { get; }
	}
}
