/*
 * Exposes a read-only UIToolBarCommand for a toolbar receiver.
 */
namespace UISystem
{
    public interface IUIToolbarCommandReciever
    {
        UIToolBarCommand Command { get; }
    }
}
