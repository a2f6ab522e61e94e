/*
 * Gesture kinds, with None as the implicit zero default.
 */
namespace Client.Control.Gesture
{
    public enum GestureType
    {
        None,
        Meta,
        Tap,
        LongPress
    }
}
