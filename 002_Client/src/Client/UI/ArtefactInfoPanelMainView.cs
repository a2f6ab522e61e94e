/*
 * Shows the header of an artefact info panel: the name, rarity, type and icon, plus one of five
 * slot layouts (locked, empty, in progress, can upgrade or max level). SetArtefactViewData fills
 * the fixed labels through SetContent. It then picks a state, either the one passed in or the one
 * stored on the data, and calls the matching Set method. Each Set method writes its own label text
 * and then calls UpdateVisual, which toggles which of the variable widgets are visible. The last
 * applied layout is kept in _currentState, so visibility only changes when the state changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;
using UISystem;
using Shared.CommonData;
using Shared.Meta;
using Shared.Utils;
using Client.CoreLoop;

namespace Client.UI
{
	public class ArtefactInfoPanelMainView : MonoBehaviour
	{
		#region Base section
		[Header("Base")]
		[SerializeField]private Image artefactIcon;
		[SerializeField]private TMPro.TextMeshProUGUI artefactNameLabel;
		[SerializeField]private TMPro.TextMeshProUGUI artefactRarityLabel;
		[SerializeField]private TMPro.TextMeshProUGUI artefactTypeLabel;
		#endregion
		#region Variative section
		[Header("Variative")]
		[SerializeField]private UIProgressBarView artefactProgressBar;
		[SerializeField]private GameObject upgradeHighlight;
		[SerializeField]private TMPro.TextMeshProUGUI upgradeLabel;
		[SerializeField]private TMPro.TextMeshProUGUI unlocksAtLabel;
		[SerializeField]private TMPro.TextMeshProUGUI artefactLevelLabel;
		#endregion

		#region Category & Type section
		/// <summary>
		/// Serializable so category-to-sprite pairs can be edited in the inspector.
		/// </summary>
		[System.Serializable]
		public class CategoryIconMap
		{
			public ArtefactCategories category;
			public Sprite icon;
		}
		#endregion
		#region Constants
		[Header("Constants")]
		[SerializeField]private Color currentLevelColor;
		[SerializeField]private Color maxLevelColor;
		[SerializeField]private Color emptyColor;
		#endregion

		private ArtefactRarity _currentRarity;
		private ArtefactType _currentType;
		
		/// <summary>
		/// Starts at the enum's default value; UpdateVisual compares against it to skip re-toggling
		/// the same layout.
		/// </summary>
		private ArtefactCollectionSlotViewState _currentState;

		#region Localization
		/// <summary>
		/// Inspector values replace these default keys, which are passed to ScriptLocalization.Get
		/// as they stand.
		/// </summary>
		[Header("Localization")]
		[SerializeField]private string upgradeLabelTextKey = "artefacts_collection_screen/slot_upgrade_label";
		[SerializeField]private string maxLabelTextKey = "artefacts_collection_screen/slot_max_label";
		[SerializeField]private string emptyLabelTextKey = "artefacts_collection_screen/slot_empty_label";
		#endregion

		private ArtefactViewData _artefactViewData;
		/// <summary>
		/// A null data is stored and nothing else happens, so the previous content stays on screen.
		/// </summary>
		public void SetArtefactViewData(ArtefactViewData data, ArtefactCollectionSlotViewState? targetState = null)
		{
			_artefactViewData = data;
			if (_artefactViewData == null)
				return;

			artefactNameLabel.text = ScriptLocalization.Get(LocalicationKeyGenerationMethods.GenerateArtefactNameKey(_artefactViewData.artefactData.Tag));
			SetContent(ResourceSystem.Instance.LoadAsset<Sprite>(_artefactViewData.shardData.Icon), _artefactViewData.artefactData.Type, _artefactViewData.shardData.Rarity);
			// An explicit targetState wins over the state the data computed in its constructor.
			ArtefactCollectionSlotViewState state = targetState.HasValue ? targetState.Value : _artefactViewData.currentState;
			switch (state)
			{
			case ArtefactCollectionSlotViewState.Locked:
				SetLocked((int)_artefactViewData.shardData.MinAccountLevel);
				break;
			case ArtefactCollectionSlotViewState.Empty:
				SetEmpty();
				break;
			case ArtefactCollectionSlotViewState.MaxLevel:
				SetMax();
				break;
			case ArtefactCollectionSlotViewState.CanUpgrade:
				// Writes the owned level in the rarity colour before the upgrade layout is shown.
				_artefactViewData.SetupArtefactLevelLabel(artefactLevelLabel);
				SetUpgrade();
				break;
			case ArtefactCollectionSlotViewState.InProgress:
			default:
				// Any state not listed falls into the in-progress layout. When the user owns no
				// artefact, the label shows the empty text in emptyColor instead of a level.
				if (!_artefactViewData.SetupArtefactLevelLabel(artefactLevelLabel))
				{
					artefactLevelLabel.color = emptyColor;
					artefactLevelLabel.text = ScriptLocalization.Get(emptyLabelTextKey);
				}

				// Progress is shards owned against the shard count needed for the next level, e.g.
				// 7 of 20.
				SetInProgress(_artefactViewData.GetCurrentCount(), _artefactViewData.GetMaxCountForCurrentLevel());
				break;
			}
		}
		/// <summary>
		/// Stores rarity and type and writes their localized labels. The icon is swapped only when
		/// a sprite is given, so a null icon keeps the previous one, and SetNativeSize resizes the
		/// image to the new sprite's pixel size.
		/// </summary>
		public void SetContent(Sprite icon, ArtefactType type, ArtefactRarity rarity)
		{
			_currentRarity = rarity;
			_currentType = type;

			// Both rarity and type lookups index dictionaries, so a rarity or type with no entry
			// throws here rather than falling back.
			// The client's tables know the rarities by their spark names and one artefact type.
			artefactRarityLabel.text = Constants.GetArtefactRarityAsLocalizedString((SparkRarity)_currentRarity);
			artefactTypeLabel.text = Constants.GetArtefactTypeAsLocalizedString();
			
			if (icon != null)
			{
				artefactIcon.sprite = icon;
				artefactIcon.SetNativeSize();
			}
		}

		public void SetLocked(int accountLevel)
		{
			// SafeFormat puts the account level into the localized pattern.
			unlocksAtLabel.text = StringUtil.SafeFormat(ScriptLocalization.Get("artefacts_collection_screen/slot_level_locked"), accountLevel);
			UpdateVisual(ArtefactCollectionSlotViewState.Locked);
		}

		public void SetInProgress(int currentValue, int maxValue)
		{
			// The bar's title shows the numeric value. The maximum is set before the current
			// value, e.g. SetInProgress(7, 20) applies 20 and then 7.
			artefactProgressBar.Extention.TitleType = ProgressBarTitleType.Value;
			artefactProgressBar.Extention.SetMaxValue(maxValue);
			artefactProgressBar.Extention.SetCurrentValue(currentValue);
			UpdateVisual(ArtefactCollectionSlotViewState.InProgress);
		}

		public void SetUpgrade()
		{
			upgradeLabel.text = ScriptLocalization.Get(upgradeLabelTextKey);
			UpdateVisual(ArtefactCollectionSlotViewState.CanUpgrade);
		}

		public void SetMax()
		{
			// The max text reuses the level label, coloured with maxLevelColor instead of the
			// rarity colour.
			artefactLevelLabel.color = maxLevelColor;
			artefactLevelLabel.text = ScriptLocalization.Get(maxLabelTextKey);
			UpdateVisual(ArtefactCollectionSlotViewState.MaxLevel);
		}

		public void SetEmpty()
		{
			// Empty slots reuse the unlocks-at label to show the empty text.
			unlocksAtLabel.text = ScriptLocalization.Get(emptyLabelTextKey);
			UpdateVisual(ArtefactCollectionSlotViewState.Empty);
		}

		/// <summary>
		/// Repeating the current state returns early, so only the text written by the caller
		/// changes. Locked and Empty share one layout, CanUpgrade is the only layout showing the
		/// upgrade label and highlight, and MaxLevel shows only the level label.
		/// </summary>
		private void UpdateVisual(ArtefactCollectionSlotViewState targetState)
		{
			if (targetState == _currentState)
				return;

			_currentState = targetState;

			switch (targetState)
			{
			case ArtefactCollectionSlotViewState.Locked:
			case ArtefactCollectionSlotViewState.Empty:
				SetActiveSafe(unlocksAtLabel,		true);
				SetActiveSafe(artefactLevelLabel,	false);
				SetActiveSafe(artefactProgressBar,	false);
				SetActiveSafe(upgradeLabel,			false);
				SetActiveSafe(upgradeHighlight,		false);
				break;
			case ArtefactCollectionSlotViewState.InProgress:
				SetActiveSafe(unlocksAtLabel,		false);
				SetActiveSafe(artefactLevelLabel,	true);
				SetActiveSafe(artefactProgressBar,	true);
				SetActiveSafe(upgradeLabel,			false);
				SetActiveSafe(upgradeHighlight,		false);
				break;
			case ArtefactCollectionSlotViewState.CanUpgrade:
				SetActiveSafe(unlocksAtLabel,		false);
				SetActiveSafe(artefactLevelLabel,	true);
				SetActiveSafe(artefactProgressBar,	false);
				SetActiveSafe(upgradeLabel,			true);
				SetActiveSafe(upgradeHighlight,		true);
				break;
			case ArtefactCollectionSlotViewState.MaxLevel:
				SetActiveSafe(unlocksAtLabel,		false);
				SetActiveSafe(artefactLevelLabel,	true);
				SetActiveSafe(artefactProgressBar,	false);
				SetActiveSafe(upgradeLabel,			false);
				SetActiveSafe(upgradeHighlight,		false);
				break;
			default:
				Log.e("Unsupported state!");
				break;
			}
		}

		/// <summary>
		/// Skips references left unassigned instead of throwing. The two overloads cover component
		/// fields and plain GameObject fields such as upgradeHighlight.
		/// </summary>
		private void SetActiveSafe(Component targetComponent, bool targetState)
		{
			if (targetComponent != null)
				targetComponent.gameObject.SetActive(targetState);
		}

		private void SetActiveSafe(GameObject targetGO, bool targetState)
		{
			if (targetGO != null)
				targetGO.SetActive(targetState);
		}
	}
}
