/*
 * Holds the button, the countdown label and the image that the home special offer controller
 * drives.
 */
using UISystem;
using TMPro;
using UnityEngine.UI;

namespace Client.UI
{
    public class GUIMenuHomeSpecialOfferView : View
    {
        public UIButtonView specialOfferBtn;
        
        public TextMeshProUGUI specialOfferTimer;
        
        public Image specialOfferImage;
    }
}
