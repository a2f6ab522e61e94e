/*
 * Unity view of the shard buy window. It shows the artefact's main info, its passive ability, its
 * current-grade stats and two buy buttons with price labels, and it forwards button clicks to
 * callbacks the controller sets. Show subscribes to the buttons and enables them, and Hide
 * unsubscribes and hides the stat rows. SetData redraws every section from one
 * BlackMarketSlotViewData. Stat rows are clones of a hidden sample and are kept for reuse across
 * calls.
 */
using System;
using System.Collections.Generic;
using Client.CoreLoop;
using I2.Loc;
using Shared;
using Shared.CommonData;
using Shared.Meta;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Client.UI
{
    public class ArtefactsShardsBuyWindowView : View
    {
        /// <summary>
        /// Set by the controller and nulled by Clear; the click handlers check for null, so clicks
        /// after Clear do nothing.
        /// </summary>
        public Action OnCloseCallback;
        public Action OnBuyOneCallback;
        public Action OnBuyAllCallback;

        /// <summary>
        /// Arguments: {0} localized label, {1} count, {2} currency icon tag, {3} price text. For
        /// label "Buy", count 3 and price "300", the first line reads "Buy 3", and the icon
        /// followed by "300" goes on the second line.
        /// </summary>
        private const string BUY_PRICE_PATTERN = "{0} {1}\n<sprite={2}>{3}";

        [SerializeField]
        [Header("Main section")]
        private ArtefactInfoPanelMainView _mainSection;
        
        [SerializeField]
        private GameObject _abilitySection;
        
        [SerializeField]
        private Image _abilityIcon;

        [SerializeField]
        private TextMeshProUGUI _abilityDescription;

        [SerializeField]
        private GameObject _statsSection;
        
        [SerializeField]
        private StatElementView _statSample;

        [SerializeField]
        [Header("Buttons section")]
        private UIButtonView _closeBtn;

        [SerializeField]
        private UIButtonView _buyOneBtn;
        
        [SerializeField]
        private UIButtonView _buyAllBtn;

        private List<StatElementView> _stats = new List<StatElementView>();
        private BlackMarketSlotViewData _data;

        public override void Show(int priority)
        {
            base.Show(priority);
            
            // The sample is only a template; clones copy its inactive state, and SetArtefactStats
            // activates each row it fills.
            _statSample.gameObject.SetActive(false);
            
            _closeBtn.Command.Clicked += OnCloseClick;
            _buyOneBtn.Command.Clicked += OnBuyOneClick;
            _buyAllBtn.Command.Clicked += OnBuyAllClick;
            
            // Re-enabled on every show, so buttons left disabled by a pending purchase at the last
            // hide don't stay that way.
            SetBuyBtnsActive(true);
        }

        public override void Hide()
        {
            _closeBtn.Command.Clicked -= OnCloseClick;
            _buyOneBtn.Command.Clicked -= OnBuyOneClick;
            _buyAllBtn.Command.Clicked -= OnBuyAllClick;
            
            // Rows are hidden but kept in _stats, so the next SetData reuses them instead of
            // cloning again.
            for (int i = 0; i < _stats.Count; i++)
            {
                _stats[i].gameObject.SetActive(false);
            }
            
            base.Hide();
        }
        
        public void SetData(BlackMarketSlotViewData data)
        {
            _data = data;
            
            // The main section is always drawn in the InProgress state here.
            _mainSection.SetArtefactViewData(_data, ArtefactCollectionSlotViewState.InProgress);
            
            SetPassiveAbilityInfo(_data);
            SetArtefactStats(_data);
            
            SetBuyOneTitle(_data);
            SetBuyAllTitle(_data);
        }

        public void Clear()
        {
            OnCloseCallback = null;
            OnBuyOneCallback = null;
            OnBuyAllCallback = null;
            
            _data = null;
        }

        public void SetBuyBtnsActive(bool value)
        {
            _buyOneBtn.Enable = value;
            _buyAllBtn.Enable = value;
        }

        private void SetPassiveAbilityInfo(ArtefactViewData data)
        {
            // With no description key the whole ability section is hidden; otherwise the icon is
            // shown or hidden on its own, depending on its path.
            if (string.IsNullOrEmpty(data.abilityLocalizeKeyDesc))
            {
                _abilitySection.SetActive(false);
                return;
            }

            _abilitySection.SetActive(true);
            _abilityDescription.text = ScriptLocalization.Get(data.abilityLocalizeKeyDesc);

            if (string.IsNullOrEmpty(data.abilityIconPath))
            {
                _abilityIcon.gameObject.SetActive(false);
            }
            else
            {
                _abilityIcon.gameObject.SetActive(true);
                _abilityIcon.sprite = ResourceSystem.Instance.LoadAsset<Sprite>(data.abilityIconPath);
            }
        }

        private void SetArtefactStats(ArtefactViewData data)
        {
            List<IBuffData> artefactGradeInfo = data.GetCurrentGradeBuffs();
            // Ordering by the parameter's integer value keeps each stat in the same row position
            // from one redraw to the next.
            artefactGradeInfo.Sort((a, b) => ((int) a.Parameter).CompareTo((int) b.Parameter));
            
            for (int i = 0, count = artefactGradeInfo.Count; i < count; i++)
            {
                IBuffData buffData = artefactGradeInfo[i];
                StatElementView statElementView = GetStatSlotByIndex(i);
                
                string buffIconPath = InventoryHelper.GetRPGParamIconPath(buffData.Parameter);
                string buffName = InventoryHelper.GetRPGParamName(buffData.Parameter);
                string buffValue = InventoryHelper.GetRPGParamValue(buffData.Parameter, buffData.Value);

                statElementView.SetData(buffName, buffIconPath, buffValue);
                statElementView.gameObject.SetActive(true);
            }

            // Rows left over from a longer earlier list are hidden. For example, 5 rows and 3
            // buffs hide rows 3 and 4.
            if (_stats.Count > artefactGradeInfo.Count)
            {
                for (int i = artefactGradeInfo.Count; i < _stats.Count; i++)
                {
                    _stats[i].gameObject.SetActive(false);
                }
            }
        }

        private void SetBuyOneTitle(BlackMarketSlotViewData data)
        {
            Currencies buyOnePrice = data.GetBuyOnePrice();
            
            string buyText = ScriptLocalization.Get("artefacts_black_market_screen/buy_btn_label");
            // A missing price shows "--", and the icon tag is still requested with the null price.
            string priceText = buyOnePrice == null ? "--" : buyOnePrice.GetValue().ToString();
            string iconTextTag = CurrenciesHelper.GetIconTextTag(buyOnePrice);
            
            _buyOneBtn.Label.text = StringUtil.SafeFormat(BUY_PRICE_PATTERN, buyText, 1, iconTextTag, priceText);
        }
        
        private void SetBuyAllTitle(BlackMarketSlotViewData data)
        {
            Currencies buyAllPrice = data.GetBuyAllPrice();
            
            string buyText = ScriptLocalization.Get("artefacts_black_market_screen/buy_btn_label");
            string priceText = buyAllPrice == null ? "--" : buyAllPrice.GetValue().ToString();
            string iconTextTag = CurrenciesHelper.GetIconTextTag(buyAllPrice);
            // The count on the label is the same maximum the controller's buy-all sends.
            int count = data.GetMaxAvalibleToPurchaseCount();

            _buyAllBtn.Label.text = StringUtil.SafeFormat(BUY_PRICE_PATTERN, buyText, count, iconTextTag, priceText);
        }

        private StatElementView GetStatSlotByIndex(int index)
        {
            StatElementView statView = null;
            // Calls come with indices 0, 1, 2… in order, so a missing index always equals
            // _stats.Count, and the appended clone lands at that index. Clones go under the
            // sample's own parent.
            if (_stats.Count <= index)
            {
                GameObject statSlotObj = (GameObject) Instantiate(_statSample.gameObject, _statSample.transform.parent);
                statView = statSlotObj.GetComponent<StatElementView>();
                _stats.Add(statView);
                return statView;
            }

            return _stats[index];
        }

        /// <summary>
        /// The clicked view argument is ignored; each handler just forwards to its callback.
        /// </summary>
        private void OnCloseClick(View view)
        {
            if (OnCloseCallback != null)
            {
                OnCloseCallback();
            }
        }
        
        private void OnBuyOneClick(View view)
        {
            if (OnBuyOneCallback != null)
            {
                OnBuyOneCallback();
            }
        }
        
        private void OnBuyAllClick(View view)
        {
            if (OnBuyAllCallback != null)
            {
                OnBuyAllCallback();
            }
        }
    }
}
