/*
 * The friends screen (ScreenType.Friends: the main menu's Friends tab): the player's friends and
 * friend requests as the meta server lists them, one FriendCell each in a FriendScrollView. A
 * cell's accept button confirms an incoming request, decline rejects it, delete breaks a
 * friendship, invite offers one; each answer lists the friends again. A refused request is logged
 * and the list is asked for again, so it shows what the server holds. A cell's profile button opens
 * that player's profile (ScreenType.PlayerProfile) over the screen.
 */
using System.Collections.Generic;
using Meta.Client.Network;
using MetaGame;
using Shared.Protocol;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIFriendsScreenController : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate, INetworkResponseListener
    {
        private const string CellKey = "friend";

        private readonly IMetaNetwork _network;
        private readonly IScreenHolder _screenHolder;
        private readonly List<FriendData> _friends = new List<FriendData>();

        public GUIFriendsScreenController(IMetaNetwork network, IScreenHolder screenHolder)
            : base(null, UISystem.Constants.WindowType.FriendsScreen)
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
                _friends.Clear();
                foreach (FriendInfo info in ((FriendListPartResponce)message.ResponseData).friends)
                    _friends.Add(FriendData.CreateFrom(info));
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

        #region IScrollViewDataSource

        public int GetCellsCount()
        {
            return _friends.Count;
        }

        public void UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            ((FriendCell)cell).UpdateCellData(_friends[index]);
        }

        public string GetCellTypeKeyForIndex(int index)
        {
            return CellKey;
        }

        public Vector2? GetCellSizeForIndex(UIScrollViewCell cell, int index, Vector2 parentSize)
        {
            return null;
        }

        #endregion

        #region IScrollViewDelegate

        public void CellWillDraw(UIScrollViewCell cell)
        {
            var friendCell = (FriendCell)cell;
            friendCell.OnButtonAcceptClicked = friend => Send(PlayerSubCommand.ConfirmFriendship, friend);
            friendCell.OnButtonDeclineClicked = friend => Send(PlayerSubCommand.RejectFriendship, friend);
            friendCell.OnButtonDeleteClicked = friend => Send(PlayerSubCommand.BreakFriendships, friend);
            friendCell.OnButtonInviteClicked = friend => Send(PlayerSubCommand.OfferFriendship, friend);
            friendCell.OnButtonProfileClicked = friend => _screenHolder.ShowScreen(ScreenType.PlayerProfile, new PlayerProfileContext { playerId = friend.Id });
        }

        public void CellWillHide(UIScrollViewCell cell)
        {
        }

        public void TableReloaded()
        {
        }

        #endregion
    }
}
