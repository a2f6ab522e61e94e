/*
 * The friends screen (ScreenType.Friends: the main menu's Friends tab): the player's friends and
 * friend requests as the meta server lists them, one FriendCell each in a FriendScrollView. A
 * cell's accept button confirms an incoming request, decline rejects it, delete breaks a
 * friendship, invite offers one; each answer lists the friends again. A refused request is logged
 * and the list is asked for again, so it shows what the server holds. A cell's profile button opens
 * that player's profile (ScreenType.PlayerProfile) over the screen.
 */
using Meta.Client.Network;
using MetaGame;
using Shared.Protocol;
using UISystem;

namespace Client.UI
{
    public class GUIFriendsScreenController : ScrollListWindowController<FriendData>, INetworkResponseListener
    {
        private readonly IMetaNetwork _network;
        private readonly IScreenHolder _screenHolder;

        public GUIFriendsScreenController(IMetaNetwork network, IScreenHolder screenHolder)
            : base(UISystem.Constants.WindowType.FriendsScreen, "friend")
        {
            _network = network;
            _screenHolder = screenHolder;
        }

        private GUIFriendsScreenView LocalView
        {
            get { return View as GUIFriendsScreenView; }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.FriendsScroll.Setup(this, this);
            RequestFriends();
        }

        private void RequestFriends()
        {
            var request = new FriendListPartRequest(FriendListPartRequest.Type.All, 0, FriendListPartRequest.MAX_LIMIT);
            var query = _network.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.GetFriendListPart, request, this);
            if (query == null)
                return;
            query.ResponseHandler(message =>
            {
                if (!IsActive())
                    return;
                if (!message.IsOk)
                {
                    Log.w("Friends: the list refused ({0})", message.ResponseState);
                    return;
                }
                _items.Clear();
                foreach (FriendInfo info in ((FriendListPartResponce)message.ResponseData).friends)
                    _items.Add(FriendData.CreateFrom(info));
                LocalView.FriendsScroll.Reset();
            });
        }

        private void Send(PlayerSubCommand command, FriendData friend)
        {
            var query = _network.SendQuery(MetaCommand.Player, (byte)command, new ObjectValueLong(friend.Id), this);
            if (query == null)
                return;
            query.ResponseHandler(message =>
            {
                if (message.IsOk)
                    Log.i("Friends: {0} {1}", command, friend.Name);
                else
                    Log.w("Friends: {0} {1} refused ({2})", command, friend.Name, message.ResponseState);
                if (IsActive())
                    RequestFriends();
            });
        }

        public override void UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            ((FriendCell)cell).UpdateCellData(_items[index]);
        }

        public override void CellWillDraw(UIScrollViewCell cell)
        {
            var friendCell = (FriendCell)cell;
            friendCell.OnButtonAcceptClicked = friend => Send(PlayerSubCommand.ConfirmFriendship, friend);
            friendCell.OnButtonDeclineClicked = friend => Send(PlayerSubCommand.RejectFriendship, friend);
            friendCell.OnButtonDeleteClicked = friend => Send(PlayerSubCommand.BreakFriendships, friend);
            friendCell.OnButtonInviteClicked = friend => Send(PlayerSubCommand.OfferFriendship, friend);
            friendCell.OnButtonProfileClicked = friend => _screenHolder.ShowScreen(ScreenType.PlayerProfile, new PlayerProfileContext { playerId = friend.Id });
        }
    }
}
