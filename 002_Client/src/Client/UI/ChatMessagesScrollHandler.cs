/*
 * Turns a chat channel's messages into a flat list of scroll-view rows, adding a date separator
 * row whenever the calendar day changes, and serves those rows to the scroll view. ChangeChannel
 * moves the event subscriptions to the new channel, rebuilds the rows from the messages it already
 * holds, then either starts a history load with a spinner or shows the empty-list notice. New
 * messages are appended after the last row, and each appended row is announced through the
 * cell-added event; history loads and resets raise the data-changed event. Message rows also
 * forward read-readiness to the channel, and cell taps are passed on as avatar or message click
 * events.
 */
using System;
using System.Collections.Generic;
using UISystem;
using UnityEngine;
using Client.Core;

namespace Client.UI
{
    public class ChatMessagesScrollHandler : IScrollViewDataSource, IScrollViewDelegate, IScrollViewHandler
    {
        /// <summary>
        /// Public wrappers over the private events, so outside code can subscribe and unsubscribe
        /// but cannot raise them.
        /// </summary>
        public event Action<IChatUser> MessageWasClicked
        {
            add { MessageWasClickedEvent += value; }
            remove { MessageWasClickedEvent -= value; }
        }

        public event Action<IChatUser> AvatarWasClicked
        {
            add { AvatarWasClickedEvent += value; }
            remove { AvatarWasClickedEvent -= value; }
        }

        /// <summary>
        /// Every private event starts with an empty handler, so raising it needs no null check even
        /// when nothing is subscribed.
        /// </summary>
        private event Action<IChatUser> MessageWasClickedEvent = a => { };
        private event Action<IChatUser> AvatarWasClickedEvent = a => { };
        private event Action<int> _onCellAdded = a => { };
        private event Action<bool> _onMessageUpdated = a => { };

        private IChatChannel _activeChannel;
        /// <summary>
        /// Rows in display order, where list index i is cell index i. A separator row carries only
        /// a date; a message row carries the date of its send time plus the message.
        /// </summary>
        private List<MessageData> MessagesData = new List<MessageData>();

        private readonly IAvatarProvider AvatarProvider;
        private readonly long CurrentPlayerId;
        private readonly IChatMessageScrollHandler _messagesScrollHandler;

        private enum CellType
        {
            None,
            Message,
            Separator,
            Admin
        }

        private class MessageData
        {
            public CellType Type;
            public DateTime Date;
            public IChatMessage Message;
        }

        public ChatMessagesScrollHandler(IAvatarProvider avatarProvider, IChatMessageScrollHandler messagesScrollHandler, long currentPlayerId)
        {
            AvatarProvider = avatarProvider;
            CurrentPlayerId = currentPlayerId;
            _messagesScrollHandler = messagesScrollHandler;
        }

        /// <summary>
        /// A null channel detaches from the old channel and leaves the list empty with the spinner
        /// and empty notice both hidden.
        /// </summary>
        public void ChangeChannel(IChatChannel channel)
        {
            _messagesScrollHandler.SwitchSpinner(false);
            _messagesScrollHandler.SwitchEmptyListMessage(false);
            
            if (null != _activeChannel)
            {
                _activeChannel.OnMessagesReceived -= OnMessageWasReceived;
                _activeChannel.OnHistoryLoaded -= OnHistoryWasLoaded;
                _activeChannel.OnReset -= OnReset;
            }

            _activeChannel = channel;

            // Unhooks read-readiness from the old rows' messages before the list is cleared, so
            // messages of the previous channel stop calling back here; separator rows have no
            // message and are skipped.
            foreach (var messageData in MessagesData)
            {
                if (null != messageData.Message)
                {
                    messageData.Message.CanBeMarkedAsReaded -= OnCanBeMarkedAsReaded;
                }
            }

            MessagesData.Clear();
            // Passed through AddMessages so each message is compared with the row before it when
            // deciding whether a separator is needed.
            MessageData previousMessageData = null;

            if (null != _activeChannel)
            {
                var allMessages = _activeChannel.GetAllMessages();
                foreach (var message in allMessages)
                {
                    previousMessageData = AddMessages(message, previousMessageData);
                }

                _activeChannel.OnMessagesReceived += OnMessageWasReceived;
                _activeChannel.OnHistoryLoaded += OnHistoryWasLoaded;
                _activeChannel.OnReset += OnReset;

                // When history is still needed, the spinner stays on until OnHistoryWasLoaded
                // runs, which is both the load callback and an OnHistoryLoaded handler; otherwise
                // the empty notice is decided now from the rows built above.
                if (_activeChannel.IsChannelHistoryLoadRequired())
                {
                    _messagesScrollHandler.SwitchSpinner(true);
                    _activeChannel.LoadChannelHistory(OnHistoryWasLoaded);
                }
                else
                {
                    var isEmpty = 0 == MessagesData.Count;
                    _messagesScrollHandler.SwitchEmptyListMessage(isEmpty);
                }
            }
        }

        /// <summary>
        /// Continues from the existing last row, so a message from the same day as that row gets no
        /// new separator. Rows are reported one by one through _onCellAdded, and no data-changed
        /// event is raised here.
        /// </summary>
        private void OnMessageWasReceived(IChatMessage[] newMessages)
        {
            var count = MessagesData.Count;
            MessageData lastMessageData = 0 < count ? MessagesData[count - 1] : null;

            for (int i = 0, length = newMessages.Length; i < length; i++)
            {
                lastMessageData = AddMessages(newMessages[i], lastMessageData);
            }
        }
        
        private void OnHistoryWasLoaded(IChatChannel channel)
        {
            OnHistoryWasLoaded();
        }
        
        /// <summary>
        /// Drops every row and raises data-changed with true.
        /// </summary>
        private void OnReset()
        {
            foreach (var messageData in MessagesData)
            {
                if (null != messageData.Message)
                {
                    messageData.Message.CanBeMarkedAsReaded -= OnCanBeMarkedAsReaded;
                }
            }

            MessagesData.Clear();
            _onMessageUpdated(true);
        }

        /// <summary>
        /// Hides the spinner, shows the empty notice only when there are no rows, and raises
        /// data-changed with true only when rows exist.
        /// </summary>
        private void OnHistoryWasLoaded()
        {
            _messagesScrollHandler.SwitchSpinner(false);
            var isEmpty = 0 == MessagesData.Count;
            _messagesScrollHandler.SwitchEmptyListMessage(isEmpty);
            _onMessageUpdated(!isEmpty);
        }

        void IScrollViewDelegate.CellWillDraw(UIScrollViewCell cell)
        {
        }

        void IScrollViewDelegate.CellWillHide(UIScrollViewCell cell)
        {
        }

        int IScrollViewDataSource.GetCellsCount()
        {
            return MessagesData.Count;
        }

        /// <summary>
        /// Removing before adding keeps a handler subscribed at most once, however often the scroll
        /// view adds it; OnCellAdded below follows the same rule.
        /// </summary>
        event Action<bool> IScrollViewHandler.OnDataChanged
        {
            add
            {
                _onMessageUpdated -= value;
                _onMessageUpdated += value;
            }
            remove { _onMessageUpdated -= value; }
        }

        event Action<int> IScrollViewHandler.OnCellAdded
        {
            add
            {
                _onCellAdded -= value;
                _onCellAdded += value;
            }
            remove { _onCellAdded -= value; }
        }

        /// <summary>
        /// The enum name, such as "Message" or "Separator", is the key the scroll view gets for the
        /// row; an out-of-range index gives "None".
        /// </summary>
        string IScrollViewDataSource.GetCellTypeKeyForIndex(int index)
        {
            return GetCellTypeByIndex(index).ToString();
        }

        /// <summary>
        /// Only message rows get a size, measured by the message cell from the message text; other
        /// rows, and cells of another class, return null.
        /// </summary>
        Vector2? IScrollViewDataSource.GetCellSizeForIndex(UIScrollViewCell cell, int index, Vector2 parentSize)
        {
            switch (GetCellTypeByIndex(index))
            {
                case CellType.Message:
                    var messageCell = cell as ChatMessageCell;
                    var message = GetMessageByCellIndex(index);

                    return (null != messageCell) ? messageCell.GetSizeByMessage(message.Message, parentSize) : default(Vector2?);
            }

            return default(Vector2?);
        }

        void IScrollViewDelegate.TableReloaded()
        {
            _messagesScrollHandler.SwitchEmptyListMessage(0 == MessagesData.Count);
        }

        /// <summary>
        /// Sends the cell to the overload for its row type and ignores it when the cell's class
        /// does not match that type.
        /// </summary>
        void IScrollViewDataSource.UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            switch (GetCellTypeByIndex(index))
            {
                case CellType.Message:
                    var messageCell = cell as ChatMessageCell;
                    if (null != messageCell)
                    {
                        UpdateCellAtIndex(messageCell, index);
                    }
                    break;
                case CellType.Separator:
                    var separatorCell = cell as ChatMessageSeparatorCell;
                    if (null != separatorCell)
                    {
                        UpdateCellAtIndex(separatorCell, index);
                    }
                    break;
                case CellType.Admin:
                    var adminCell = cell as ChatAdminMessageCell;
                    if (null != adminCell)
                    {
                        UpdateCellAtIndex(adminCell, index);
                    }
                    break;
            }
        }

        private void UpdateCellAtIndex(ChatMessageCell cell, int index)
        {
            var message = GetMessageByCellIndex(index);
            cell.SetMessage(message, AvatarProvider);
            cell.SetCallbacks(OnProfileImageButtonClickedCallback, OnMessageButtonClickedCallback);
            // Compares the sender id with the player id given to the constructor and passes the
            // result to the header alignment.
            var isCurrentPlayerMsg = message.Sender.Id == CurrentPlayerId;
            var isLeft = isCurrentPlayerMsg;
            cell.SetHeaderAligment(isLeft);
        }

        private void UpdateCellAtIndex(ChatMessageSeparatorCell cell, int index)
        {
            var messageData = GetMessageDataByCellIndex(index);
            cell.SetDate(messageData.Date);
        }

        private void UpdateCellAtIndex(ChatAdminMessageCell cell, int index)
        {
            var message = GetMessageByCellIndex(index);
            cell.MessageText = message.Message;
        }

        private void OnProfileImageButtonClickedCallback(IChatUser chatUser)
        {
            Log.d("ChatMessagesScrollHandler.OnProfileImageButtonClickedCallback({0})", chatUser.Id.ToString());
            AvatarWasClickedEvent(chatUser);
        }

        private void OnMessageButtonClickedCallback(IChatUser chatUser)
        {
            Log.d("ChatMessagesScrollHandler.OnMessageButtonClickedCallback({0}, {1})", chatUser.Id.ToString(), chatUser.Name);
            MessageWasClickedEvent(chatUser);
        }

        private void OnCanBeMarkedAsReaded(IChatMessage message)
        {
            if (null != _activeChannel)
            {
                _activeChannel.MarkMessagesAsReaded(message);
            }
            else
            {
                Log.e("wtf: why _activeChannel is null?");
            }
        }

        private CellType GetCellTypeByIndex(int index)
        {
            var messageData = GetMessageDataByCellIndex(index);
            return (null != messageData) ? messageData.Type : CellType.None;
        }

        private IChatMessage GetMessageByCellIndex(int index)
        {
            var message = GetMessageDataByCellIndex(index);
            return (null != message) ? message.Message : null;
        }

        /// <summary>
        /// Returns null for an index outside the list; the two callers above turn that into
        /// CellType.None or a null message.
        /// </summary>
        private MessageData GetMessageDataByCellIndex(int index)
        {
            return (0 <= index && index < MessagesData.Count) ? MessagesData[index] : null;
        }

        /// <summary>
        /// Appends a message row, adding a separator row first when there is no previous row or the
        /// previous row is a message from another day, and returns the new last row. Example:
        /// messages sent on day A, day A and day B give Separator(A), Message, Message,
        /// Separator(B), Message. A null message adds nothing and returns the previous row
        /// unchanged.
        /// </summary>
        private MessageData AddMessages(IChatMessage newMessage, MessageData previousMessage)
        {
            if (null == newMessage)
            {
                return previousMessage;
            }

            var date = newMessage.SendTime.Date;

            if (null == previousMessage || previousMessage.Type != CellType.Separator && previousMessage.Date != date)
            {
                previousMessage = new MessageData {Type = CellType.Separator, Date = date};
                MessagesData.Add(previousMessage);
                // Reports the index of the row just appended, which is always the last index of
                // the list.
                _onCellAdded(MessagesData.Count - 1);
            }

            previousMessage = new MessageData {Type = CellType.Message, Date = date, Message = newMessage};
            MessagesData.Add(previousMessage);
            // This subscription is undone by ChangeChannel or OnReset when the rows are dropped.
            newMessage.CanBeMarkedAsReaded += OnCanBeMarkedAsReaded;
            _onCellAdded(MessagesData.Count - 1);

            return previousMessage;
        }
    }
}
