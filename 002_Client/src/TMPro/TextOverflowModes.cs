namespace TMPro
{
    /// <summary>
    /// Determines how the Text will display when it is overflowing the RectTransform bounds.
    /// </summary>
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page }
}
