/*
 * Draws a single MessageData into the announcement banner: text and highlight colors, left and
 * right icons, the streak or ace badge, the side FX and the sounds. Colors depend on IsAllySlayer.
 * The slayer's side colors the left icon and the opposite side colors the right one, with
 * MobIconColor replacing the right color for mobs. ShowMessage returns the MessageData to the
 * pool, so callers must not touch it afterwards.
 */
using I2.Loc;
using Shared;
using Shared.Pool;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Client;
using UISystem;
using Constants = Client.Constants;

namespace MobaUI
{
    public class AnnounceWidgetView : View
    {
        /// <summary>
        /// Source of all colors used here. It is also exposed to the controller, which reads its
        /// timings and icon sprites.
        /// </summary>
        [SerializeField]
        private AnnounceWidgetConfig _config;
        [SerializeField, Header("Main fields")]
        private TextMeshProUGUI _textMessage;
        [SerializeField]
        private Image _imgHighlight;
        [SerializeField]
        private AnnouncePortraitView _leftPortraitView;
        [SerializeField]
        private AnnouncePortraitView _rightPortraitView;

        [SerializeField, Header("Announcements")]
        private Image _imgAnnouncementAce;
        [SerializeField]
        private Image _imgAnnouncementDoubleKill;
        [SerializeField]
        private Image _imgAnnouncementTripleKill;

        [SerializeField, Header("FX")]
        private GameObject _allyFX;
        [SerializeField]
        private GameObject _enemyFX;

        public AnnounceWidgetConfig AnnouncesConfig { get { return _config; } }

        /// <summary>
        /// Null input is logged and ignored, leaving the current banner as it was.
        /// </summary>
        public void ShowMessage(MessageData messageData)
        {
            if (messageData == null)
            {
                Log.e("AnnounceWidgetPresenter.ShowMessage: message is null ");
                return;
            }

            Color allyColor;

            Color leftPortraitColor;
            Color rightPortraitColor;

            Color badgeColor;

            // Example: an ally slayer killing an enemy hero gets the ally icon color on the left
            // and the enemy icon color on the right. An enemy killing an ally gets the reverse.
            if (messageData.IsAllySlayer)
            {
                allyColor = _config.AllyIconColor;
                leftPortraitColor = allyColor;
                rightPortraitColor = messageData.IsMob ? _config.MobIconColor : _config.EnemyIconColor;
                badgeColor = _config.AllyStreakColor;
            }
            else
            {
                allyColor = _config.EnemyIconColor;
                leftPortraitColor = allyColor;
                rightPortraitColor = messageData.IsMob ? _config.MobIconColor : _config.AllyIconColor;
                badgeColor = _config.EnemyStreakColor;
            }

            SetupMessage(messageData.TextMessage, messageData.IsAllySlayer);
            SetupLeftPortrait(messageData.LeftPortrait, messageData.LeftAdvance, leftPortraitColor);
            SetupRightPortrait(messageData.RightPortrait, messageData.RightAdvance, rightPortraitColor);

            SetupAnnounceSign(messageData.Sign, badgeColor);

            // Both FX objects are turned off first, so only the current slayer side's FX ends up
            // active. An already active one is re-enabled, which in Unity runs its OnEnable again.
            if (_allyFX.activeSelf)
            {
                _allyFX.SetActive(false);
            }

            if (_enemyFX.activeSelf)
            {
                _enemyFX.SetActive(false);
            }

            gameObject.SetActive(true);

            if (messageData.IsAllySlayer)
            {
                _allyFX.SetActive(true);
            }
            else
            {
                _enemyFX.SetActive(true);
            }

            // The message's own sound is posted, followed by the shared background sound.
            AkSoundEngine.PostEvent(messageData.AnnouncementID, gameObject);
            AkSoundEngine.PostEvent(Constants.ANNOUNCE_BACKGROUND_SOUND_ID, gameObject);

            // The instance goes back to the pool here, so any list entry or field still referring
            // to it must not be used again.
            ObjectPool<MessageData>.Free(ref messageData);
        }

        private void SetupMessage(string text, bool isAlly)
        {
            _textMessage.text = text;

            if (isAlly)
            {
                _textMessage.color = _config.AllyTextColor;
                _imgHighlight.color = _config.AllyBackColor;
            }
            else
            {
                _textMessage.color = _config.EnemyTextColor;
                _imgHighlight.color = _config.EnemyBackColor;
            }
        }

        /// <summary>
        /// An advance icon takes precedence over a hero portrait, and with neither the portrait
        /// slot is hidden. The right side below follows the same rule.
        /// </summary>
        private void SetupLeftPortrait(Sprite mainPortrait, Sprite advancePortrait, Color portraitColor)
        {
            if (advancePortrait != null)
            {
                _leftPortraitView.ShowAdvanceIcon(advancePortrait, portraitColor);
            }
            else if (mainPortrait != null)
            {
                _leftPortraitView.ShowHeroIcon(mainPortrait, portraitColor);
            }
            else
            {
                _leftPortraitView.HidePortraitView();
            }
        }

        private void SetupRightPortrait(Sprite mainPortrait, Sprite advancePortrait, Color portraitColor)
        {
            if (advancePortrait != null)
            {
                _rightPortraitView.ShowAdvanceIcon(advancePortrait, portraitColor);
            }
            else if (mainPortrait != null)
            {
                _rightPortraitView.ShowHeroIcon(mainPortrait, portraitColor);
            }
            else
            {
                _rightPortraitView.HidePortraitView();
            }
        }

        /// <summary>
        /// All badges are disabled first, so None or any unlisted sign shows no badge.
        /// </summary>
        private void SetupAnnounceSign(MessageData.AnnounceSign singType, Color signColor)
        {
            _imgAnnouncementAce.enabled = false;
            _imgAnnouncementDoubleKill.enabled = false;
            _imgAnnouncementTripleKill.enabled = false;

            switch (singType)
            {
                case MessageData.AnnounceSign.DoubleKill:
                    _imgAnnouncementDoubleKill.enabled = true;
                    _imgAnnouncementDoubleKill.color = signColor;
                    break;
                case MessageData.AnnounceSign.TrippleKill:
                    _imgAnnouncementTripleKill.enabled = true;
                    _imgAnnouncementTripleKill.color = signColor;
                    break;
                case MessageData.AnnounceSign.Ace:
                    _imgAnnouncementAce.enabled = true;
                    _imgAnnouncementAce.color = signColor;
                    break;
            }
        }

    }
}
