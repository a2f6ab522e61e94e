namespace Client.UI
{
    /// <summary>
    /// A window whose showing closes the open tooltip (TooltipsController).
    /// </summary>
    public interface ITooltipHider
    {
    }
}
