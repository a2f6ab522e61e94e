/*
 * Renders one black-market artefact card from a BlackMarketSlotViewData and passes clicks on it
 * back to the caller. SetData stores the data first, because every private helper reads that
 * stored field. It then sets the icon and the level/progress area. Next it picks the bottom labels
 * from the slot state. Last, ApplyVisualToState sets the frame colour, the containers and the name
 * label. Clear drops the data, the OnClick subscriber and the button handler, so the same card can
 * be filled again with SetData. A button click goes to OnButtonClick, which hands the stored data
 * to OnClick.
 */
using Shared.CommonData;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using Shared.Utils;

using System;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Client;

using I2.Loc;

using UISystem;

namespace Client.UI
{
    public class ArtefactsBlackMarketCardView : View
    {
        /// <summary>
        /// Two frame tints for the images in _backEdges: base slots get the first, and every
        /// premium state (available, sold out or locked) gets the second.
        /// </summary>
        [Header("Constants")]
        [SerializeField]
        private Color _baseFramesColor;
        [SerializeField]
        private Color _premiumFramesColor;

        [Header("Base")]
        [SerializeField]
        private UIButtonView _cardButton;
        /// <summary>
        /// Every image in this array is recoloured together at the end of ApplyVisualToState.
        /// </summary>
        [SerializeField]
        private Image[] _backEdges;
        [SerializeField]
        private TextMeshProUGUI _slotNameLabel;
        /// <summary>
        /// ApplyVisualToState shows this container for every state except PremiumLocked, where it
        /// swaps to the unavailable one.
        /// </summary>
        [SerializeField]
        private GameObject _avalibleCardContainer;
        [SerializeField]
        private GameObject _unavalibleCardContainer;


        [Header("Card data")]
        [SerializeField]
        private Image _battleCardImage;
        [SerializeField]
        private Image _sparkCardImage;
        [SerializeField]
        private TextMeshProUGUI _levelCardLabel;
        [SerializeField]
        private TextMeshProUGUI _newCardLabel;
        [SerializeField]
        private UIProgressBarView _progressCardBar;

        [Header("Bottom labels")]
        [SerializeField]
        private GameObject _purchasedLabelContainer;
        [SerializeField]
        private TextMeshProUGUI _leftCountLabel;
        [SerializeField]
        private TextMeshProUGUI _priceLabel;
        [SerializeField]
        private TextMeshProUGUI _premiumCardLockedLabel;

		/// <summary>
		/// Localization key for the name label of a premium slot that a non-premium account cannot
		/// open.
		/// </summary>
		private const string PREMIUM_CARD_LOCKED_NAME = "artefacts_black_market_screen/premium_locked_card";

		private BlackMarketSlotViewData _blackMarketSlotData;

        /// <summary>
        /// Called with the stored slot data when the card button is clicked; Clear sets it back to
        /// null.
        /// </summary>
        public Action<BlackMarketSlotViewData> OnClick;


        public ArtefactsBlackMarketCardView()
        {

        }

        /// <summary>
        /// Order matters: the data is assigned first because SetContent, SetCardProgress and the
        /// label helpers all read _blackMarketSlotData.
        /// </summary>
        public void SetData(BlackMarketSlotViewData data)
        {
            _blackMarketSlotData = data;

            // The sprite comes from the shard's Icon asset path; if the load yields null,
            // SetContent leaves the image's previous sprite in place.
            SetContent(ResourceSystem.Instance.LoadAsset<Sprite>(_blackMarketSlotData.shardData.Icon), _blackMarketSlotData.artefactData.Type);

            SetCardProgress();

            // Both available states share the count-and-price layout; both sold-out states and any
            // unknown value show only the purchased marker.
            switch (_blackMarketSlotData.marketSlotState)
            {
                case BlackMarketSlotViewState.BaseAvalible:
                case BlackMarketSlotViewState.PremiumAvalible:
                    {
                        SetAvalible();
                        break;
                    }

                case BlackMarketSlotViewState.PremiumLocked:
                    {
                        SetPremiumLocked();
                        break;
                    }

                case BlackMarketSlotViewState.BaseSoldOut:
                case BlackMarketSlotViewState.PremiumSoldOut:
                default:
                    {
                        SetSoldOut();
                        break;
                    }
            }

            // This runs after the label switch and sets the premium-locked label again for every
            // state, so its choice is the one that stays visible.
            ApplyVisualToState(_blackMarketSlotData.marketSlotState);

            _cardButton.Command.Clicked += OnButtonClick;
        }

        /// <summary>
        /// Reverses SetData so a reused card no longer reports clicks with old data.
        /// </summary>
        public void Clear()
        {
            _blackMarketSlotData = null;
            OnClick = null;
            _cardButton.Command.Clicked -= OnButtonClick;
        }

        /// <summary>
        /// The Empty collection state shows the "new" label in place of the level; every other
        /// state shows the level label, which the data object fills in.
        /// </summary>
        private void SetCardProgress()
        {
            switch (_blackMarketSlotData.currentState)
            {
                case ArtefactCollectionSlotViewState.Empty:
                    _levelCardLabel.gameObject.SetActive(false);
                    _newCardLabel.gameObject.SetActive(true);
                    break;

                case ArtefactCollectionSlotViewState.Locked:
                case ArtefactCollectionSlotViewState.InProgress:
                case ArtefactCollectionSlotViewState.CanUpgrade:
                case ArtefactCollectionSlotViewState.MaxLevel:
                default:
                    _levelCardLabel.gameObject.SetActive(true);
                    _newCardLabel.gameObject.SetActive(false);

                    _blackMarketSlotData.SetupArtefactLevelLabel(_levelCardLabel);
                    break;
            }

			// The title type is set before the values, so SetMaxValue and SetCurrentValue format
			// with the value form; e.g. 3 of 10 shards fills 30% of the bar and reads "3/10".
			_progressCardBar.Extention.TitleType = ProgressBarTitleType.Value;
			_progressCardBar.Extention.SetMaxValue(_blackMarketSlotData.GetMaxCountForCurrentLevel());
			_progressCardBar.Extention.SetCurrentValue(_blackMarketSlotData.GetCurrentCount());
        }

        /// <summary>
        /// Spark artefacts use the spark image and every other type uses the battle image; the
        /// hidden image keeps whatever sprite it had.
        /// </summary>
        private void SetContent(Sprite icon, ArtefactType type)
        {
            Image targetIcon;

            if(type == ArtefactType.Spark)
            {
                _battleCardImage.gameObject.SetActive(false);
                _sparkCardImage.gameObject.SetActive(true);

                targetIcon = _sparkCardImage;
            }
            else
            {
                _battleCardImage.gameObject.SetActive(true);
                _sparkCardImage.gameObject.SetActive(false);

                targetIcon = _battleCardImage;
            }

            if(icon != null)
            {
                targetIcon.sprite = icon;
            }
        }

        /// <summary>
        /// Sold out: only the purchased container stays visible, with no count, no price and no
        /// lock text.
        /// </summary>
        private void SetSoldOut()
        {
            _purchasedLabelContainer.SetActive(true);
            _leftCountLabel.gameObject.SetActive(false);
            _priceLabel.gameObject.SetActive(false);
            _premiumCardLockedLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Locked premium slot: every bottom label is hidden except the premium-locked text.
        /// </summary>
        private void SetPremiumLocked()
        {
            _purchasedLabelContainer.SetActive(false);
            _leftCountLabel.gameObject.SetActive(false);
            _priceLabel.gameObject.SetActive(false);
            _premiumCardLockedLabel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Available: shows the count still purchasable and the price of one shard, and hides the
        /// purchased and locked markers.
        /// </summary>
        private void SetAvalible()
        {
            _purchasedLabelContainer.SetActive(false);
            _leftCountLabel.gameObject.SetActive(true);
            _priceLabel.gameObject.SetActive(true);
            _premiumCardLockedLabel.gameObject.SetActive(false);

            // The count is GetMaxAvalibleToPurchaseCount; e.g. a slot at 2 of 5 with room under
            // the shard limit shows 3.
            _leftCountLabel.text = string.Format(ScriptLocalization.Get("artefacts_black_market_screen/cards_left"), _blackMarketSlotData.GetMaxAvalibleToPurchaseCount());

            var price = _blackMarketSlotData.GetBuyOnePrice();

            // GetBuyOnePrice returns null when the slot has no item-mall shard entry, so "--" is
            // shown instead of a price.
            _priceLabel.text = price == null ? "--" : price.GetPriceLabel(false, null);
        }

        /// <summary>
        /// Sets the frame colour by base versus premium, toggles the containers and fills the name
        /// label. Only PremiumLocked hides the artefact's name, replacing it with the localized
        /// locked-card text with a premium prefix.
        /// </summary>
        private void ApplyVisualToState(BlackMarketSlotViewState targetState)
        {
            Color baseFrameColor;

            switch(targetState)
            {
                case BlackMarketSlotViewState.PremiumSoldOut:
                    {
                        baseFrameColor = _premiumFramesColor;
                        _avalibleCardContainer.SetActive(true);
                        _unavalibleCardContainer.SetActive(false);

                        _premiumCardLockedLabel.gameObject.SetActive(false);

                        _slotNameLabel.text = ScriptLocalization.Get(LocalicationKeyGenerationMethods.GenerateArtefactNameKey(_blackMarketSlotData.artefactData.Tag));
                        break;
                    }

                case BlackMarketSlotViewState.PremiumAvalible:
                    {
                        baseFrameColor = _premiumFramesColor;
                        _avalibleCardContainer.SetActive(true);
                        _unavalibleCardContainer.SetActive(false);

                        _premiumCardLockedLabel.gameObject.SetActive(false);

                        _slotNameLabel.text = ScriptLocalization.Get(LocalicationKeyGenerationMethods.GenerateArtefactNameKey(_blackMarketSlotData.artefactData.Tag));
                        break;
                    }

                case BlackMarketSlotViewState.PremiumLocked:
                    {
                        baseFrameColor = _premiumFramesColor;
                        _avalibleCardContainer.SetActive(false);
                        _unavalibleCardContainer.SetActive(true);

                        _premiumCardLockedLabel.gameObject.SetActive(true);

                        _slotNameLabel.text = string.Format(TextMeshInlineHelper.PremiumPrefixedText(ScriptLocalization.Get(PREMIUM_CARD_LOCKED_NAME), true));
                        break;
                    }

                case BlackMarketSlotViewState.BaseSoldOut:
                    {
                        baseFrameColor = _baseFramesColor;
                        _avalibleCardContainer.SetActive(true);
                        _unavalibleCardContainer.SetActive(false);

                        _premiumCardLockedLabel.gameObject.SetActive(false);

                        _slotNameLabel.text = ScriptLocalization.Get(LocalicationKeyGenerationMethods.GenerateArtefactNameKey(_blackMarketSlotData.artefactData.Tag));
                        break;
                    }

                case BlackMarketSlotViewState.BaseAvalible:
                default:
                    {
                        baseFrameColor = _baseFramesColor;
                        _avalibleCardContainer.SetActive(true);
                        _unavalibleCardContainer.SetActive(false);

                        _premiumCardLockedLabel.gameObject.SetActive(false);

                        _slotNameLabel.text = ScriptLocalization.Get(LocalicationKeyGenerationMethods.GenerateArtefactNameKey(_blackMarketSlotData.artefactData.Tag));
                        break;
                    }
            }

            // All edge images get the same tint; an empty array tints nothing.
            var edgesCount = _backEdges.Length;
            for(var i = 0; i < edgesCount; ++i)
            {
                _backEdges[i].color = baseFrameColor;
            }
        }

        /// <summary>
        /// The clicked view argument is not used; when nobody is subscribed, the click does
        /// nothing.
        /// </summary>
        private void OnButtonClick(View view)
        {
            if(OnClick != null)
            {
                OnClick(_blackMarketSlotData);
            }
        }
    }
}
