namespace Client.UI
{
    /// <summary>
    /// What a main-menu screen is opened with (IScreenHolder.ShowScreen, Reload); each screen that
    /// takes parameters has its own subclass (PartyContext, ...). The base carries none.
    /// </summary>
    public class MainMenuScreenContext
    {
    }
}
