/*
 * Fills the artefact details panel: the header through ArtefactInfoPanelMainView, an optional
 * ability section, a list of stat rows and the action button area. SetArtefactData is the entry
 * point and runs these steps in order for one ArtefactViewData. Stat rows are pooled: clones of a
 * hidden sample are made on demand, reused on later calls, and surplus rows are hidden. Button
 * clicks go to the delegate set through SetDelegate. Hide clears it, so it must be set again
 * before clicks reach anyone.
 */
using Client.CoreLoop;
using I2.Loc;
using static Shared.Battle.Common;
using Shared.Meta;
using Shared.Utils;
using System.Collections.Generic;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Client.UI
{
	public class ArtefactInfoPanelView : View
	{
		/// <summary>
		/// The label goes on the first line, then a sprite tag and the price on the second; e.g.
		/// label, icon tag X and value 500 give "label\n&lt;sprite=X&gt;500".
		/// </summary>
		private const string UPGRADE_PRICE_PATTERN = "{0}\n<sprite={1}>{2}";
		
		[Header("Main section")]
		[SerializeField]private ArtefactInfoPanelMainView _mainSection;
		[SerializeField]private GameObject				_abilitySection;
		[SerializeField]private Image					_abilityIcon;
		[SerializeField]private TextMeshProUGUI			_abilityDescription;
		[SerializeField]private GameObject				_statsSection;
		[SerializeField]private StatElementView			_statSample;
		
		[Header("Button section")]
		[SerializeField]private GameObject				_flatBorders;
		[SerializeField]private GameObject				_buttonBorders;
		[SerializeField]private UIButtonView			_upgradeButton;
		[SerializeField]private TextMeshProUGUI			_upgradeLockedLabel;
		[SerializeField]private UIButtonView			_premiumButton;
		
		/// <summary>
		/// Pool of cloned stat rows, reused by index across calls.
		/// </summary>
		private List<StatElementView> _stats = new List<StatElementView>();

		private ArtefactViewData			_data;
		private IArtefactInfoPanelViewDelegate _delegate;

		void Awake()
		{
			// The sample only serves as a template for clones, so it stays hidden.
			_statSample.gameObject.SetActive(false);
			// Subscribed once here; clicks before SetDelegate are ignored by the null checks in
			// the handlers.
			_premiumButton.Command.Clicked += OnPremiumButtonClick;
			_upgradeButton.Command.Clicked += OnUpgradeButtonClick;
		}

		public void SetDelegate(IArtefactInfoPanelViewDelegate targetDelegate)
		{
			_delegate = targetDelegate;
		}

		public void SetArtefactData(ArtefactViewData data, bool showPremiumIfNeeded)
		{
			_data = data;
			// Null data hides the whole panel.
			if (_data == null)
			{
				gameObject.SetActive(false);
				return;
			}

			if (!gameObject.activeSelf)
				gameObject.SetActive(true);

			// No override state is passed, so the header uses the state computed by the data.
			_mainSection.SetArtefactViewData(_data);
			SetPassiveAbilityInfo(_data);
			SetArtefactStats(_data);
			SetActionButton(_data, showPremiumIfNeeded);
		}

		public override void Hide()
		{
			// Pooled rows are only hidden; they stay in the pool for the next call.
			for (int i = 0; i < _stats.Count; ++i)
			{
				_stats[i].gameObject.SetActive(false);
			}
			
			_delegate = null;
			base.Hide();
		}
		
		private void SetPassiveAbilityInfo(ArtefactViewData data)
		{
			// No description key means no ability section at all, even if an icon path exists.
			if (string.IsNullOrEmpty(data.abilityLocalizeKeyDesc))
			{
				_abilitySection.SetActive(false);
				return;
			}

			_abilitySection.SetActive(true);
			_abilityDescription.text = ScriptLocalization.Get(data.abilityLocalizeKeyDesc, true, (int)Constants.SPARK_DESCRIPTION_META_CHARACTERS_COUNT);
			// Non-spark artefacts carry no icon path, so their description is shown without an
			// icon.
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
			List<Shared.CommonData.IBuffData> currentBuffs = data.GetCurrentGradeBuffs();
			List<Shared.CommonData.IBuffData> nextBuffs = data.GetNextGradeBuffs();
			
			// Stat differences appear only when a next grade exists and the artefact is ready to
			// upgrade.
			bool showDiff = nextBuffs != null && data.currentState == ArtefactCollectionSlotViewState.CanUpgrade;

			// Both lists are sorted by the parameter's numeric value so rows keep a stable order
			// between grades.
			currentBuffs.Sort((Shared.CommonData.IBuffData a, Shared.CommonData.IBuffData b)=> 
			{
				return ((int)a.Parameter).CompareTo((int)b.Parameter);
			});

			if (nextBuffs != null)
			{
				nextBuffs.Sort((Shared.CommonData.IBuffData a, Shared.CommonData.IBuffData b) =>
				{
					return ((int)a.Parameter).CompareTo((int)b.Parameter);
				});
			}

			for (int i = 0, cnt = currentBuffs.Count; i < cnt; ++i)
			{
				Shared.CommonData.IBuffData statData = currentBuffs[i];
				StatElementView statView = GetStatSlotByIndex(i);

				string iconPath = InventoryHelper.GetRPGParamIconPath(statData.Parameter);
				string name = InventoryHelper.GetRPGParamName(statData.Parameter);
					
				string param = InventoryHelper.GetRPGParamValue(statData.Parameter, statData.Value);
				if (!showDiff)
				{
					statView.SetData(name, iconPath, param, null);
				}
				else
				{
					Shared.CommonData.IBuffData nextBuff = null;
					// Linear search for the same parameter in the next grade; a parameter absent
					// there gets no difference shown.
					for (int j = 0; j < nextBuffs.Count; ++j)
					{
						if (nextBuffs[j].Parameter == statData.Parameter)
						{
							nextBuff = nextBuffs[j];
							break;
						}
					}
					if (nextBuff != null)
					{
						// The difference is the next value minus the current one, e.g. 15 and 10
						// give 5, formatted like the value itself.
						string diff = InventoryHelper.GetRPGParamValue(nextBuff.Parameter, nextBuff.Value - statData.Value);
						statView.SetData(name, iconPath, param, diff);
					}
					else
						statView.SetData(name, iconPath, param, null);
				}

				statView.gameObject.SetActive(true);
			}

			// Rows left over from a longer earlier list are hidden.
			if (_stats.Count > currentBuffs.Count)
			{
				for (int i = currentBuffs.Count; i < _stats.Count; ++i)
				{
					_stats[i].gameObject.SetActive(false);
				}
			}
		}

		private StatElementView GetStatSlotByIndex(int index)
		{
			StatElementView statView = null;
			
			// The only caller asks for indexes from zero upward, so a missing row is the next one.
			// The clone is appended and starts inactive like the sample.
			if (_stats.Count <= index)
			{
				GameObject go = Instantiate(_statSample.gameObject, _statSample.transform.parent) as GameObject;
				statView = go.GetComponent<StatElementView>();
				_stats.Add(statView);
				return statView;
			}
			else
			{
				return _stats[index];
			}
		}
		
		private void SetActionButton(ArtefactViewData data, bool showPremiumIfNeeded)
		{
			// Locked shows flat borders and, when asked, the premium button. InProgress and
			// CanUpgrade show the upgrade button, which is clickable only in CanUpgrade. Every
			// other state hides all buttons, and the locked label is hidden in every branch.
			switch (data.currentState)
			{
			case ArtefactCollectionSlotViewState.Locked:
				_flatBorders.SetActive(true);
				_buttonBorders.SetActive(false);
				_upgradeButton.gameObject.SetActive(false);
				_premiumButton.gameObject.SetActive(showPremiumIfNeeded);
				_upgradeLockedLabel.gameObject.SetActive(false);
				break;
			case ArtefactCollectionSlotViewState.InProgress:
			case ArtefactCollectionSlotViewState.CanUpgrade:
				_flatBorders.SetActive(false);
				_buttonBorders.SetActive(true);
				_upgradeButton.gameObject.SetActive(true);
				_premiumButton.gameObject.SetActive(false);
				_upgradeLockedLabel.gameObject.SetActive(false);
				// Without upgrade currencies the button keeps its previous text.
				if (data.upgradeCurrencies != null)
				{
					string label = ScriptLocalization.Get("artefacts_collection_screen/upgrade_btn_label");
					int value = CurrenciesHelper.GetValue(data.upgradeCurrencies);
					string iconTag = CurrenciesHelper.GetIconTextTag(data.upgradeCurrencies);
					_upgradeButton.Label.text = StringUtil.SafeFormat(UPGRADE_PRICE_PATTERN, label, iconTag, value);
				}
				_upgradeButton.Enable = data.currentState == ArtefactCollectionSlotViewState.CanUpgrade;
				break;
			default:
				_flatBorders.SetActive(true);
				_buttonBorders.SetActive(false);
				_upgradeButton.gameObject.SetActive(false);
				_premiumButton.gameObject.SetActive(false);
				_upgradeLockedLabel.gameObject.SetActive(false);
				break;
			}
		}
		
		private void OnPremiumButtonClick(View view)
		{
			if (_delegate != null)
				_delegate.ShowSubscriptionWindow();
		}

		private void OnUpgradeButtonClick(View view)
		{
			// Sends the artefact's config Id, not the view data.
			if (_delegate != null)
				_delegate.TryToBuyUpgradeForArtefact(_data.artefactData.Id);
		}
	}
}
