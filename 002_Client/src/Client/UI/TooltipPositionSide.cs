namespace Client.UI
{
    /// <summary>
    /// The side of its anchor a tooltip is placed on, when there is room there.
    /// </summary>
    public enum TooltipPositionSide
    {
        Top,
        Bottom,
        Left,
        Right,
    }
}
