/*
 * One item of the build the change-build popup shows (IChangeItemsBuildPopupView.SetCurrentBuildItems);
 * nothing reads one, so it has no members.
 */
namespace Client.UI
{
    public class ChangeItemsBuildPopupItemData
    {
    }
}
