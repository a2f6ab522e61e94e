/*
 * Widgets wired in the inspector for the special offer popup: a banner image with a loading
 * spinner, an expiry timer, current and previous price labels, and buy and close buttons.
 */
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class GUISpecialOfferView : View
    {
        [Header("Content")]
        public Image offerBanner;
        public GameObject spinner;
        public TimerLabel offerTimer;

        [Header("Price labels")]
        public TextMeshProUGUI currentValue;
        public TextMeshProUGUI previousValue;

        [Header("Buttons")]
        public UIButtonView buyButton;
        public UIButtonView closeButton;
    }
}
