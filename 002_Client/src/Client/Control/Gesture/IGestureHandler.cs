namespace Client.Control.Gesture
{
    /// <summary>
    /// Base of the handlers of touch gestures (meta, tap, long press).
    /// </summary>
    public interface IGestureHandler
    {
    }
}
