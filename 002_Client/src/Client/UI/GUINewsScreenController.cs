/*
 * The news screen (MainMenuNewsScreen's window): the news feed's items (INewsManager) in a list,
 * the first one shown at first; the item shown is marked read, and its link button opens its link
 * (IContextHolder.ExecuteLinkOrURL, from the news page). It draws the list again when the feed (checked
 * as the main menu opens) tells of unread news; with no feed or no item it says there is no news.
 */
using System.Linq;
using UISystem;

namespace Client.UI
{
    public class GUINewsScreenController : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate
    {
        private const string NEWS_CELL_KEY = "news";

        private readonly IContextHolder _contextHolder;
        private readonly INewsManager _news;
        private NewsData[] _items = new NewsData[0];
        private int _shownTimestamp;
        private bool _marking;

        public GUINewsScreenController(IContextHolder contextHolder, INewsManager news)
            : base(null, UISystem.Constants.WindowType.GUI_news_screen)
        {
            _contextHolder = contextHolder;
            _news = news;
        }

        private GUINewsScreenView LocalView
        {
            get { return View as GUINewsScreenView; }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.NewsScroll.Setup(this, this);
            LocalView.BtnLink.Command.Clicked += HandleLinkClick;
            if (_news != null)
                _news.HasUnreadNews.TypedValueChanged += HandleUnreadNewsChanged;
        }

        public override void OnWindowDidShow()
        {
            base.OnWindowDidShow();
            Refresh();
        }

        public override void OnWindowWillHide()
        {
            if (_news != null)
                _news.HasUnreadNews.TypedValueChanged -= HandleUnreadNewsChanged;
            LocalView.BtnLink.Command.Clicked -= HandleLinkClick;
            LocalView.NewsScroll.Clear();
            base.OnWindowWillHide();
        }

        /// <summary>The feed's items again; the one shown kept while it is there, else the first.</summary>
        public void Refresh()
        {
            if (!IsActive())
                return;
            _items = _news != null ? (_news.GetNews() ?? new NewsData[0]) : new NewsData[0];
            if (!_items.Any(n => n.Timestamp == _shownTimestamp))
                _shownTimestamp = _items.Length > 0 ? _items[0].Timestamp : 0;
            Show(_items.FirstOrDefault(n => n.Timestamp == _shownTimestamp));
        }

        private void Show(NewsData news)
        {
            if (news != null && news.IsNotRead)
            {
                // The feed's own copy is marked (GetNews hands out copies), then this one.
                _marking = true;
                _news.SetNewsAsRead(news.Timestamp);
                _marking = false;
                news.IsNotRead = false;
            }
            LocalView.ShowNews(news);
            LocalView.NewsScroll.Reset();
        }

        private void HandleUnreadNewsChanged(bool hasUnread)
        {
            // Marking the item shown read changes the flag too: that is drawn already.
            if (!_marking)
                Refresh();
        }

        private void HandleNewsClick(GUINewsCellView cell)
        {
            NewsData news = _items.FirstOrDefault(n => n.Timestamp == cell.Timestamp);
            if (news == null || news.Timestamp == _shownTimestamp)
                return;
            _shownTimestamp = news.Timestamp;
            Show(news);
        }

        private void HandleLinkClick(View sender)
        {
            NewsData news = _items.FirstOrDefault(n => n.Timestamp == _shownTimestamp);
            if (news != null && !string.IsNullOrEmpty(news.LinkURL))
                _contextHolder.ExecuteLinkOrURL(news.LinkURL, FromPage.News, news.Timestamp.ToString());
        }

        #region IScrollViewDataSource

        int IScrollViewDataSource.GetCellsCount()
        {
            return _items.Length;
        }

        void IScrollViewDataSource.UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            ((GUINewsCellView)cell).Setup(_items[index], _items[index].Timestamp == _shownTimestamp);
        }

        string IScrollViewDataSource.GetCellTypeKeyForIndex(int index)
        {
            return NEWS_CELL_KEY;
        }

        #endregion

        #region IScrollViewDelegate

        void IScrollViewDelegate.CellWillDraw(UIScrollViewCell cell)
        {
            var news = (GUINewsCellView)cell;
            news.OnNewsClicked -= HandleNewsClick;
            news.OnNewsClicked += HandleNewsClick;
        }

        void IScrollViewDelegate.CellWillHide(UIScrollViewCell cell)
        {
            ((GUINewsCellView)cell).OnNewsClicked -= HandleNewsClick;
        }

        void IScrollViewDelegate.TableReloaded()
        {
        }

        #endregion
    }
}
