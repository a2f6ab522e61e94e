/*
 * Unlike the other receivers, this one returns its UIToggleCommand from a method, not a property.
 */
using UISystem;

namespace UISystem
{
	public interface IUIToggleCommandReceiver
	{
		UIToggleCommand Command();
	}
}
