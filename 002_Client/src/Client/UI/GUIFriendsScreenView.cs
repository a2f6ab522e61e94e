/*
 * The view of the friends screen (GUIFriendsScreenController): the scroll of the player's friends
 * and friend requests (its cell template "friend" a FriendCell).
 */
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIFriendsScreenView : View
    {
        [SerializeField]
        FriendScrollView _friendsScroll;

        public FriendScrollView FriendsScroll { get { return _friendsScroll; } }
    }
}
