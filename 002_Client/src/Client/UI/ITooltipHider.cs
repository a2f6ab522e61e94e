namespace Client.UI
{
    /// <summary>
    /// A window that closes the open tooltip when it is shown (TooltipsController).
    /// </summary>
    public interface ITooltipHider
    {
    }
}
