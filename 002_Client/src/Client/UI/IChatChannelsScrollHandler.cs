/*
 * One object that acts as data source, delegate and handler for the chat channel list.
 */
using Client.Core.ChatStorage;
using UISystem;

namespace Client.UI
{
    public interface IChatChannelsScrollHandler : IScrollViewDataSource, IScrollViewDelegate, IScrollViewHandler
    {
        void SetStaticCells(params ChatChannelGroupCell[] staticCells);
        int GetCellIndexByUserId(long userId);
    }
}
