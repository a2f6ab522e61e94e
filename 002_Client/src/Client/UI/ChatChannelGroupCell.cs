/*
 * A fixed cell of the chat channels' list (IChatChannelsScrollHandler.SetStaticCells); no file fills
 * one yet, so it adds nothing to the scroll cell.
 */
using UISystem;

namespace Client.UI
{
    public class ChatChannelGroupCell : UIScrollViewCell
    {
    }
}
