/*
 * A cell of the avatar picker's list (IAvatarSetupAlertDelegate.UpdateAvatarCell); no file fills
 * one yet, so it adds nothing to the scroll cell.
 */
using UISystem;

namespace Client.UI
{
    public class GUIAvatarScrollCell : UIScrollViewCell
    {
    }
}
