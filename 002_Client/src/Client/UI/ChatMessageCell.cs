/*
 * A message row of the chat's list (ChatMessagesScrollHandler): the sender's avatar, name and the
 * time of the message, then its text; the sender's name is on the left for the player's own
 * messages. A tap on the avatar or on the message tells the callbacks the sender.
 */
using System;
using Client.Core;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class ChatMessageCell : UIScrollViewCell
    {
        [Header("Chat Message Cell")]
        [SerializeField] TextMeshProUGUI _lblName;
        [SerializeField] TextMeshProUGUI _lblTime;
        [SerializeField] TextMeshProUGUI _lblMessage;
        [SerializeField] Image _imgAvatar;
        [SerializeField] UIButtonView _btnAvatar;
        [SerializeField] UIButtonView _btnMessage;
        [SerializeField] GameObject _headerLeft;
        [SerializeField] GameObject _headerRight;
        [SerializeField] float _lineHeight = 30f;
        [SerializeField] float _headerHeight = 40f;

        private IChatMessage _message;
        private Action<IChatUser> _onAvatarClicked;
        private Action<IChatUser> _onMessageClicked;

        private void Awake()
        {
            _btnAvatar.Command.Clicked += sender => Tell(_onAvatarClicked);
            _btnMessage.Command.Clicked += sender => Tell(_onMessageClicked);
        }

        public void SetMessage(IChatMessage message, IAvatarProvider avatarProvider)
        {
            _message = message;
            _lblName.text = message.Sender.Name;
            _lblTime.text = message.SendTime.ToString("HH:mm");
            _lblMessage.text = message.Message;
            _imgAvatar.sprite = avatarProvider.GetNoneAvatar();
            avatarProvider.GetAvatar(message.Sender.AvatarId, (id, sprite) =>
            {
                if (_message == message)
                    _imgAvatar.sprite = sprite;
            });
        }

        public void SetCallbacks(Action<IChatUser> onAvatarClicked, Action<IChatUser> onMessageClicked)
        {
            _onAvatarClicked = onAvatarClicked;
            _onMessageClicked = onMessageClicked;
        }

        public void SetHeaderAligment(bool isLeft)
        {
            _headerLeft.SetActive(isLeft);
            _headerRight.SetActive(!isLeft);
        }

        /// <summary>
        /// The row's height: the header and one line a line of the text.
        /// </summary>
        public Vector2? GetSizeByMessage(string message, Vector2 parentSize)
        {
            int lines = string.IsNullOrEmpty(message) ? 1 : message.Split('\n').Length;
            return new Vector2(parentSize.x, _headerHeight + lines * _lineHeight);
        }

        private void Tell(Action<IChatUser> callback)
        {
            if (callback != null && _message != null)
                callback(_message.Sender);
        }
    }
}
