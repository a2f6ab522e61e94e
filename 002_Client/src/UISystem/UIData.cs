/*
 * Data a window controller is made with (BaseWindowController's constructor). Every caller passes
 * null: a window gets what it shows from its own constructor, so this carries nothing yet.
 */
namespace UISystem
{
    public class UIData
    {
    }
}
