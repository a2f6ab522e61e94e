/*
 * One item of the build the change-build popup shows (IChangeItemsBuildPopupView.SetCurrentBuildItems); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Client.UI
{
    public class ChangeItemsBuildPopupItemData
    {
    }
}
