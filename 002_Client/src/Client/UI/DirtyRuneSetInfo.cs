/*
 * A rune set being edited and not yet applied (IRunesPanelDelegate.GetDirtyRuneSetForIndex); no file
 * reads a member of it yet.
 */
namespace Client.UI
{
    public class DirtyRuneSetInfo
    {
    }
}
