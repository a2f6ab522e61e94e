/*
 * The view of the news screen (GUINewsScreenController): the list of news items (GUINewsCellView
 * cells, type key "news"), the item shown (its title, date, text's title, text and image, and the
 * button to its link with the link's text) and the label shown when there is no news.
 */
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class GUINewsScreenView : View
    {
        [SerializeField]
        UIDynamicScrollView _newsScroll;
        [SerializeField]
        Transform _content;
        [SerializeField]
        TextMeshProUGUI _lblTitle;
        [SerializeField]
        TextMeshProUGUI _lblDate;
        [SerializeField]
        TextMeshProUGUI _lblTextTitle;
        [SerializeField]
        TextMeshProUGUI _lblText;
        [SerializeField]
        Image _imgNews;
        [SerializeField]
        UIButtonView _btnLink;
        [SerializeField]
        TextMeshProUGUI _lblNoNews;

        public UIDynamicScrollView NewsScroll { get { return _newsScroll; } }
        public UIButtonView BtnLink { get { return _btnLink; } }

        /// <summary>The item shown; null shows the no-news label instead.</summary>
        public void ShowNews(NewsData news)
        {
            _content.gameObject.SetActive(news != null);
            _lblNoNews.gameObject.SetActive(news == null);
            if (news == null)
            {
                _lblNoNews.text = I2.Loc.ScriptLocalization.Get("news_screen/no_news_text");
                return;
            }
            _lblTitle.text = news.Title;
            _lblDate.text = news.Date;
            _lblTextTitle.text = news.TextTitle;
            _lblText.text = news.Text;
            _imgNews.sprite = news.Image;
            _imgNews.enabled = news.Image != null;
            bool hasLink = !string.IsNullOrEmpty(news.LinkURL);
            _btnLink.gameObject.SetActive(hasLink);
            if (hasLink)
                _btnLink.Label.text = news.LinkButtonText;
        }
    }
}
