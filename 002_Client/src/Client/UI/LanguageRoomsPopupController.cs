/*
 * Runs the language rooms popup window and acts as the data source and delegate for its scroll
 * list, making one button per room with localized names and marking the current room. Setting
 * Rooms or CurrentRoomId while the window is active rebuilds the list; otherwise the list is built
 * when the window is shown. Clicking a room raises ButtonWasClicked with the room id and then
 * hides the window through the window pool; the close buttons only hide it.
 */
using System;
using Shared.Chat;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class LanguageRoomsPopupController : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate
    {
        private const string PrefabPath = "Assets/_DATA/GUI/windows/ChatScreen/LanguageRoomsPopup/LanguageRoomsPopup.prefab";

        private long currentRoomId;
        private RoomType[] rooms;
        private LanguageRoomsPopupView languageRoomsPopupViewHolder;

        public event Action<long> ButtonWasClicked = a => { };

        public long CurrentRoomId
        {
            get
            {
                return currentRoomId;
            }

            set
            {
                currentRoomId = value;
                if (IsActive())
                {
                    RefreshButtons();
                }
            }
        }

        public RoomType[] Rooms
        {
            get
            {
                return rooms;
            }

            set
            {
                rooms = value;
                if (IsActive())
                {
                    RefreshButtons();
                }
            }
        }

        /// <summary>
        /// On first use this casts View and registers this controller as the scroll data source and
        /// delegate; later reads return the cached view. That setup has to happen before
        /// ResetScroll, because the resize inside it asks the data source for the cell count.
        /// </summary>
        private LanguageRoomsPopupView LanguageRoomsPopupView
        {
            get
            {
                if (null == languageRoomsPopupViewHolder)
                {
                    languageRoomsPopupViewHolder = View as LanguageRoomsPopupView;
                    languageRoomsPopupViewHolder.SetupDelegates(this, this);
                }

                return languageRoomsPopupViewHolder;
            }
        }

        public LanguageRoomsPopupController()
            : base(null, UISystem.Constants.WindowType.LanguageRoomsPopup)
        {
        }

        public override string GetPathToView()
        {
            return PrefabPath;
        }

        public override void OnWindowDidShow()
        {
            // Closed is set on show and cleared on hide, so close buttons only act while the
            // window is visible.
            LanguageRoomsPopupView.Closed = OnCloseClick;
            RefreshButtons();
        }

        public override void OnWindowWillHide()
        {
            LanguageRoomsPopupView.Closed = null;
        }

        int IScrollViewDataSource.GetCellsCount()
        {
            return (null != Rooms) ? Rooms.Length : 0;
        }

        void IScrollViewDataSource.UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            var viewCell = cell as LanguageRoomsPopupButtonView;
            var room = Rooms[index];
            // Both keys use the lowercased room name; a room named "English" reads
            // "settings_screen/language/english" and "chat/languages/english", and the label
            // becomes "language name (local name)".
            var languageName = I2.Loc.ScriptLocalization.Get("settings_screen/language/" + room.Name.ToLower());
            var localName = I2.Loc.ScriptLocalization.Get("chat/languages/" + room.Name.ToLower());
            viewCell.Id = room.Id;
            viewCell.Text = string.Format("{0} ({1})", languageName, localName);
            viewCell.IsCurrentRoom = CurrentRoomId == room.Id;
        }

        string IScrollViewDataSource.GetCellTypeKeyForIndex(int index)
        {
            // Every row returns the same empty key, and the size method below returns null for
            // every row.
            return string.Empty;
        }

        Vector2? IScrollViewDataSource.GetCellSizeForIndex(UIScrollViewCell cell, int index, Vector2 parentSize)
        {
            return default(Vector2?);
        }

        /// <summary>
        /// Cells subscribe when drawn and unsubscribe when hidden, so only visible buttons hold the
        /// click handler.
        /// </summary>
        void IScrollViewDelegate.CellWillDraw(UIScrollViewCell cell)
        {
            var viewCell = cell as LanguageRoomsPopupButtonView;
            viewCell.Clicked += OnButtonWasClicked;
        }

        void IScrollViewDelegate.CellWillHide(UIScrollViewCell cell)
        {
            var viewCell = cell as LanguageRoomsPopupButtonView;
            viewCell.Clicked -= OnButtonWasClicked;
        }

        void IScrollViewDelegate.TableReloaded()
        {
        }

        /// <summary>
        /// Every caller shown uses the default, so the window is always resized and the scroll
        /// reset; the false branch would reload the data without resizing.
        /// </summary>
        private void RefreshButtons(bool countWasChanged = true)
        {
            if (countWasChanged)
            {
                LanguageRoomsPopupView.ResetScroll();
            }
            else
            {
                LanguageRoomsPopupView.ReloadScrollData();
            }
        }

        private void OnButtonWasClicked(long id)
        {
            // The listener hears the chosen room before the window is hidden.
            ButtonWasClicked(id);
            OnCloseClick();
        }

        private void OnCloseClick()
        {
            WindowsPool.Instance.HideWindow(this);
        }
    }
}
