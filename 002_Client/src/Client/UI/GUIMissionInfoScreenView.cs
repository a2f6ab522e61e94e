/*
 * The view of the mission info screen (GUIMissoinInfoScreenController): the mission's background,
 * name, description, objectives, the heroes' power it asks for, the loot of a win, its stars and
 * state, the mission tokens held against the price of an automatic completion; the fight, the
 * automatic completion and the previous / next mission buttons, and the developers' complete
 * button (shown only in a developers' build).
 */
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class GUIMissionInfoScreenView : View
    {
        [SerializeField]
        Image _imgBackground;
        [SerializeField]
        TextMeshProUGUI _lblName;
        [SerializeField]
        TextMeshProUGUI _lblDescription;
        [SerializeField]
        TextMeshProUGUI _lblObjectives;
        [SerializeField]
        TextMeshProUGUI _lblRequiredPower;
        [SerializeField]
        TextMeshProUGUI _lblLoot;
        [SerializeField]
        TextMeshProUGUI _lblStatus;
        [SerializeField]
        TextMeshProUGUI _lblTokens;
        [SerializeField]
        TextMeshProUGUI _lblAutocompletePrice;
        [SerializeField]
        UIStatefullImageView[] _stars;

        [SerializeField, Header("Buttons")]
        UIButtonView _btnFight;
        [SerializeField]
        UIButtonView _btnAutoFight;
        [SerializeField]
        UIButtonView _btnPrevMission;
        [SerializeField]
        UIButtonView _btnNextMission;
        [SerializeField]
        UIButtonView _btnCheatComplete;

        public Image ImgBackground { get { return _imgBackground; } }
        public TextMeshProUGUI LblName { get { return _lblName; } }
        public TextMeshProUGUI LblDescription { get { return _lblDescription; } }
        public TextMeshProUGUI LblObjectives { get { return _lblObjectives; } }
        public TextMeshProUGUI LblRequiredPower { get { return _lblRequiredPower; } }
        public TextMeshProUGUI LblLoot { get { return _lblLoot; } }
        public TextMeshProUGUI LblStatus { get { return _lblStatus; } }
        public TextMeshProUGUI LblTokens { get { return _lblTokens; } }
        public TextMeshProUGUI LblAutocompletePrice { get { return _lblAutocompletePrice; } }
        public UIStatefullImageView[] Stars { get { return _stars; } }
        public UIButtonView BtnFight { get { return _btnFight; } }
        public UIButtonView BtnAutoFight { get { return _btnAutoFight; } }
        public UIButtonView BtnPrevMission { get { return _btnPrevMission; } }
        public UIButtonView BtnNextMission { get { return _btnNextMission; } }
        public UIButtonView BtnCheatComplete { get { return _btnCheatComplete; } }
    }
}
