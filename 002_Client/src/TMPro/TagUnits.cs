namespace TMPro
{
    /// <summary>
    /// Unit used with property tags.
    /// </summary>
    public enum TagUnits { Pixels, FontUnits, Percentage }
}
