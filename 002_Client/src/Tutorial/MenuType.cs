/*
 * Menu kinds; MainMenu, valued 1, is the only member, so default(MenuType) is an unnamed 0.
 */
namespace Tutorial
{
    public enum MenuType
    {
        MainMenu = 1
    }
}
