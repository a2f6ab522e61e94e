/*
 * One portrait of the battle announcement (the slayer's on the left, the killed unit's on the
 * right): the hero's picture, or an advance icon (a skull, a turret, a boss) in its place, tinted
 * with the side's colour; hidden when the message has neither.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MobaUI
{
    public class AnnouncePortraitView : MonoBehaviour
    {
        [SerializeField]
        private Image _heroIcon;

        [SerializeField]
        private Image _advanceIcon;

        public void ShowHeroIcon(Sprite portrait, Color color)
        {
            Show(_heroIcon, _advanceIcon, portrait, color);
        }

        public void ShowAdvanceIcon(Sprite icon, Color color)
        {
            Show(_advanceIcon, _heroIcon, icon, color);
        }

        public void HidePortraitView()
        {
            gameObject.SetActive(false);
        }

        private void Show(Image shown, Image hidden, Sprite sprite, Color color)
        {
            gameObject.SetActive(true);
            hidden.gameObject.SetActive(false);
            shown.gameObject.SetActive(true);
            shown.sprite = sprite;
            shown.color = color;
        }
    }
}
