/*
 * Exposes a UIToggleGroupCommand through a getter-only property.
 */
using UISystem;

namespace UISystem
{
	public interface IUIToggleGroupCommandReceiver
	{
		UIToggleGroupCommand Command { get; }
	}
}
