/*
 * Exposes a read-only UISliderCommand for a slider receiver.
 */
namespace UISystem
{
    public interface IUISliderCommandReceiver
    {
        UISliderCommand Command { get; }
    }
}
