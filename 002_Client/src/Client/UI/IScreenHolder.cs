/*
 * Shows, hides and reloads main menu screens by ScreenType. Each has an overload that also passes
 * a MainMenuScreenContext.
 */
namespace Client.UI
{
    public interface IScreenHolder
    {
        void ShowScreen(ScreenType type);
        void ShowScreen(ScreenType type, MainMenuScreenContext parameters);

        void HideScreen(ScreenType type);
        void HideAllScreen();

        void Reload(ScreenType type);
        void Reload(ScreenType type, MainMenuScreenContext parameters);
    }
}
