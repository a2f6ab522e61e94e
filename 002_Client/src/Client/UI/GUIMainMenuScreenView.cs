/*
 * The view of the main-menu window (GUIMainMenuScreenController): the frame around the main-menu
 * screens. The top bar holds the title, the back, home and return buttons and the player info
 * button (name, level and balances); the left panel the buff icons, the promo, a text slot, the
 * battle buttons (play: a battle against other players; PVE: the PVE missions) and the chat
 * button; the bottom the tab panel of the state buttons (GUIMainMenuStateButtonView), each opening
 * its screen; the home screen the special-offer widget.
 */
using Client.CoreLoop;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class GUIMainMenuScreenView : View
    {
        [SerializeField, Header("Top bar")]
        TextMeshProUGUI _lblTitle;
        [SerializeField]
        UIButtonView _btnBack;
        [SerializeField]
        UIButtonView _btnHome;
        [SerializeField]
        UIButtonView _btnReturn;
        [SerializeField]
        UIButtonView _btnPlayerInfo;
        [SerializeField]
        TextMeshProUGUI _lblPlayerName;
        [SerializeField]
        TextMeshProUGUI _lblPlayerLevel;
        [SerializeField]
        TextMeshProUGUI _lblHardBalance;
        [SerializeField]
        TextMeshProUGUI _lblSoftBalance;

        [SerializeField, Header("Panels")]
        GameObject _background;
        [SerializeField]
        GameObject _leftPanel;
        [SerializeField]
        Image _imgPlanetonBuff;
        [SerializeField]
        Image _imgEnergonBuff;
        [SerializeField]
        Image _imgXPBuff;
        [SerializeField]
        GameObject _promo;
        [SerializeField]
        GameObject _textSlot;
        [SerializeField]
        UIButtonView _btnPlay;
        [SerializeField]
        UIButtonView _btnPve;
        [SerializeField]
        UIButtonView _btnChat;

        [SerializeField, Header("Tabs")]
        GUIMainMenuTabPanelView _tabPanel;

        [SerializeField, Header("Home")]
        GUIMenuHomeSpecialOfferView _specialOffer;

        public TextMeshProUGUI LblTitle { get { return _lblTitle; } }
        public UIButtonView BtnBack { get { return _btnBack; } }
        public UIButtonView BtnHome { get { return _btnHome; } }
        public UIButtonView BtnReturn { get { return _btnReturn; } }
        public UIButtonView BtnPlayerInfo { get { return _btnPlayerInfo; } }
        public GameObject Background { get { return _background; } }
        public GameObject LeftPanel { get { return _leftPanel; } }
        public Image ImgPlanetonBuff { get { return _imgPlanetonBuff; } }
        public Image ImgEnergonBuff { get { return _imgEnergonBuff; } }
        public Image ImgXPBuff { get { return _imgXPBuff; } }
        public UIButtonView BtnPlay { get { return _btnPlay; } }
        public UIButtonView BtnPve { get { return _btnPve; } }
        public UIButtonView BtnChat { get { return _btnChat; } }
        public GUIMainMenuTabPanelView TabPanel { get { return _tabPanel; } }
        public GameObject Promo { get { return _promo; } }
        public GameObject TextSlot { get { return _textSlot; } }
        public GUIMenuHomeSpecialOfferView SpecialOffer { get { return _specialOffer; } }

        public void SetPlayerInfo(CommonData commonData)
        {
            _lblPlayerName.text = commonData.PlayerName;
            _lblPlayerLevel.text = commonData.PlayerLevel.ToString();
            _lblHardBalance.text = commonData.Balance.HardBalance.ToString();
            _lblSoftBalance.text = commonData.Balance.SoftBalance.ToString();
        }
    }
}
