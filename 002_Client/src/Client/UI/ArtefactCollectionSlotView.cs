/*
 * Drives one artefact slot in a collection grid. SetArtefactViewData loads the shard icon through
 * ResourceSystem and uses SetContent to pick the spark or battle image. It then passes the data's
 * currentState to one of the Set* state methods. Each state method sets up its own pieces (tints,
 * info text, progress bar) and ends in UpdateVisual, which records _currentArtefactState and
 * toggles the shared child objects for that state. SetSelected and ShowTapMeEffect read that
 * recorded state, so they depend on a state method having run first. Tap effects come from the
 * scene's GameObjectsPool, are parented under effectsRoot and go back to the pool when hidden.
 */
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;
using Client.Core;
using Client.CoreLoop;
using I2.Loc;
using System;
using FeaturesNotification;

namespace Client.UI
{
    public class ArtefactCollectionSlotView : UIButtonView, IPlayerFeatureUser
    {
        #region Inspector properties

        [SerializeField]
        [Header("Constants")]
        private Color _upgradeTextColor;
        [SerializeField]
        private Color _maxTextColor;
        [SerializeField]
        private Color _emptyTextColor;

        [SerializeField]
        private Color _avalibleIconTint;
        [SerializeField]
        private Color _lockedIconTint;

        [SerializeField]
        [Header("Info")]
        private GameObject _selectionFrame;
        [SerializeField]
        private GameObject _selectionBackFrame;

        [SerializeField]
        private GameObject _backContainer;
        [SerializeField]
        private TextMeshProUGUI _levelLabel;
        [SerializeField]
        private UIProgressBarView _progressBar;
        [SerializeField]
        private GameObject _infoBackImage;
        [SerializeField]
        private TextMeshProUGUI _infoLabel;

        [SerializeField]
        private Image _lockIcon;
        [SerializeField]
        private Image _notificationBadge;

        [SerializeField]
        [Header("Content")]
        private GameObject battleArtefactContainer;
        [SerializeField]
        public Image battleArtefactImage;
        [SerializeField]
        private GameObject sparkArtefactContainer;
        [SerializeField]
        public Image sparkArtefactImage;

        [SerializeField]
        [Header("Effects")]
        public Transform effectsRoot;

        /// <summary>
        /// Each effect field holds at most one pooled instance at a time; ShowEffectToRef despawns
        /// the old one before it spawns a new one.
        /// </summary>
        private EffectView tapMeEffect;
        private EffectView onTapEffect;

        #endregion

        private Shared.CommonData.ArtefactRarity _currentRarity;
        /// <summary>
        /// Written only by UpdateVisual, so it always names the last state whose visuals were
        /// applied.
        /// </summary>
        private ArtefactCollectionSlotViewState _currentArtefactState;
        private ArtefactViewData _artefactViewData;
        private bool _isSelected;
        /// <summary>
        /// The two badge flags are kept apart so that clearing one leaves the badge visible while
        /// the other is still set.
        /// </summary>
        private bool _isNewArtefact;
        private bool _isNewUpgradeArtefact;

        public ArtefactViewData artefactViewData
        {
            get
            {
                return _artefactViewData;
            }
        }

        #region options

        /// <summary>
        /// A null data value is stored and the method returns at once, so the old icon and state
        /// stay on screen, but artefactViewData now returns null and ShowTapMeEffect will return
        /// null.
        /// </summary>
        public void SetArtefactViewData(ArtefactViewData data, bool isSelected)
        {
            _artefactViewData = data;
            if(_artefactViewData == null)
            {
                return;
            }

            SetContent(
                       ResourceSystem.Instance.LoadAsset<Sprite>(_artefactViewData.shardData.Icon),
                       _artefactViewData.artefactData.Type, 
                       _artefactViewData.shardData.Rarity
                       );
            // Locked and Empty skip the level label. InProgress and any state not listed share the
            // last branch, which shows userArtefactData.Count against GetMaxCountForCurrentLevel.
            switch (_artefactViewData.currentState)
            {
                case ArtefactCollectionSlotViewState.Locked:
                    SetLocked();
                    break;
                case ArtefactCollectionSlotViewState.Empty:
                    SetEmpty();
                    break;
                case ArtefactCollectionSlotViewState.MaxLevel:
                    data.SetupArtefactLevelLabel(_levelLabel);
                    SetMax();
                    break;
                case ArtefactCollectionSlotViewState.CanUpgrade:
                    data.SetupArtefactLevelLabel(_levelLabel);
                    SetUpgrade();
                    break;
                case ArtefactCollectionSlotViewState.InProgress:
                default:
                    data.SetupArtefactLevelLabel(_levelLabel);
                    SetInProgress(_artefactViewData.userArtefactData.Count, _artefactViewData.GetMaxCountForCurrentLevel());
                    break;
            }

            // This runs last because SetSelected picks its frame from the _currentArtefactState
            // that the branch above has just set.
            SetSelected(isSelected);
        }

        /// <summary>
        /// Exactly one of the two containers ends up active, and every type other than Spark uses
        /// the battle one.
        /// </summary>
        public void SetContent(Sprite icon, Shared.CommonData.ArtefactType type, Shared.CommonData.ArtefactRarity rarity)
        {

            _currentRarity = rarity;
            Image targerImage;

            if (type == Shared.CommonData.ArtefactType.Spark)
            {
                battleArtefactContainer.SetActive(false);
                sparkArtefactContainer.SetActive(true);
                targerImage = sparkArtefactImage;
            } else
            {
                battleArtefactContainer.SetActive(true);
                sparkArtefactContainer.SetActive(false);
                targerImage = battleArtefactImage;
            }

            // The tint is reset to available here because SetLocked and SetEmpty darken both
            // images, and nothing else restores them. Those methods must therefore run after this
            // one, as SetArtefactViewData does.
            targerImage.color = _avalibleIconTint;

            // A null icon keeps whatever sprite the image already had.
            if (icon != null)
            {
                targerImage.sprite = icon;
            }
        }

        /// <summary>
        /// Locked slots show the front frame and all other states show the back frame; a false
        /// value hides both.
        /// </summary>
        public void SetSelected(bool value)
        {
            _isSelected = value;
            _selectionFrame.SetActive(value && _currentArtefactState == ArtefactCollectionSlotViewState.Locked);
            _selectionBackFrame.SetActive(value && _currentArtefactState != ArtefactCollectionSlotViewState.Locked);
        }

        /// <summary>
        /// Both images are tinted whichever container is visible. The Locked branch of UpdateVisual
        /// only toggles the lock icon and _backContainer, so the level label, bar and info objects
        /// keep their previous active state.
        /// </summary>
        public void SetLocked()
        {
            sparkArtefactImage.color = _lockedIconTint;
            battleArtefactImage.color = _lockedIconTint;

            UpdateVisual(ArtefactCollectionSlotViewState.Locked);
        }

        /// <summary>
        /// With the Value title type, a count of 3 and a maximum of 10 give a bar showing 3 of 10.
        /// </summary>
        public void SetInProgress(int currentValue, int maxValue)
        {
            _progressBar.Extention.TitleType = ProgressBarTitleType.Value;
            _progressBar.Extention.SetMaxValue(maxValue);
            _progressBar.Extention.SetCurrentValue(currentValue);
            UpdateVisual(ArtefactCollectionSlotViewState.InProgress);
        }

        public void SetUpgrade()
        {
            _infoLabel.color = _upgradeTextColor;
            _infoLabel.text = ScriptLocalization.Get("artefacts_collection_screen/slot_upgrade_label");
            UpdateVisual(ArtefactCollectionSlotViewState.CanUpgrade);
        }

        public void SetMax()
        {
            _infoLabel.color = _maxTextColor;
            _infoLabel.text = ScriptLocalization.Get("artefacts_collection_screen/slot_max_label");
            UpdateVisual(ArtefactCollectionSlotViewState.MaxLevel);
        }

        public void SetEmpty()
        {
            sparkArtefactImage.color = _lockedIconTint;
            battleArtefactImage.color = _lockedIconTint;
            _infoLabel.color = _emptyTextColor;
            _infoLabel.text = ScriptLocalization.Get("artefacts_collection_screen/slot_empty_label");
            UpdateVisual(ArtefactCollectionSlotViewState.Empty);
        }

        /// <summary>
        /// Returns null, and leaves any tap-me effect already shown in place, unless the slot is in
        /// CanUpgrade, the name is non-empty, data is set and IsEnoughMoneyForUpgrade is true. Even
        /// on success the result is null if the pool gave nothing back or the spawned object has no
        /// EffectView.
        /// </summary>
        public EffectView ShowTapMeEffect(string effectName)
        {
            if (_currentArtefactState != ArtefactCollectionSlotViewState.CanUpgrade ||
                string.IsNullOrEmpty(effectName) ||
                _artefactViewData == null ||
                !_artefactViewData.IsEnoughMoneyForUpgrade())
            {
                return null;
            }

            ShowEffectToRef(effectName, ref tapMeEffect);
            return tapMeEffect;
        }

        /// <summary>
        /// Returns the view that was just despawned so the caller can tell which slot dropped its
        /// effect. A second call returns null because the field has been cleared.
        /// </summary>
        public EffectView HideTapMeEffect()
        {
            if (tapMeEffect != null)
            {
                NotSingleton<GameObjectsPool>
                    .InstanceForScene(gameObject.scene)
                    .Despawn(tapMeEffect.gameObject);
                var temp = tapMeEffect;
                tapMeEffect = null;
                return temp;
            }

            return null;
        }

        /// <summary>
        /// Only the slot whose data IsSameArtefact as targetData spawns an effect, so a caller can
        /// send this to every slot. targetData is dereferenced and must not be null.
        /// </summary>
        public EffectView ShowOnTapEffect(string effectName, ArtefactViewData targetData)
        {
            if (string.IsNullOrEmpty(effectName) || !targetData.IsSameArtefact(this.artefactViewData))
            {
                return null;
            }

            ShowEffectToRef(effectName, ref onTapEffect);
            return onTapEffect;
        }

        public EffectView HideOnTapEffect()
        {
            if (onTapEffect != null)
            {
                NotSingleton<GameObjectsPool>
                    .InstanceForScene(gameObject.scene)
                    .Despawn(onTapEffect.gameObject);
                var temp = onTapEffect;
                onTapEffect = null;
                return temp;
            }

            return null;
        }

        /// <summary>
        /// The badge is enabled while either the new-artefact flag or the new-upgrade flag is set.
        /// </summary>
        public void OnBadgeNewSet(bool value)
        {
            _isNewArtefact = value;
            _notificationBadge.enabled = _isNewArtefact || _isNewUpgradeArtefact;
        }

        public void OnBadgeUpgradeSet(bool value)
        {
            _isNewUpgradeArtefact = value;
            _notificationBadge.enabled = _isNewArtefact || _isNewUpgradeArtefact;
        }

        /// <summary>
        /// The ref parameter lets one routine fill either tapMeEffect or onTapEffect. If the pool
        /// returns null, the field is left null.
        /// </summary>
        private void ShowEffectToRef(string effectName, ref EffectView effectView)
        {
            if (effectView != null)
            {
                NotSingleton<GameObjectsPool>
                    .InstanceForScene(gameObject.scene)
                    .Despawn(effectView.gameObject);
                effectView = null;
            }

            GameObject spawn = (GameObject)NotSingleton<GameObjectsPool>
                                .InstanceForScene(gameObject.scene)
                                .Spawn(effectName);
            if (spawn == null) {
                effectView = null;
                return;
            }

            // The prefab's local scale is captured before reparenting. SetParent keeps the world
            // transform by default, which changes localScale, so the value is written back after
            // the move.
            Vector3 parentScale = spawn.transform.localScale;
            spawn.SetLayer(5, true);
            spawn.transform.SetParent(effectsRoot);
            // Zero position and identity rotation put the effect exactly on effectsRoot.
            spawn.transform.localPosition = Vector3.zero;
            spawn.transform.localRotation = Quaternion.identity;
            spawn.transform.localScale = parentScale;
            spawn.SetActive(true);
            effectView = spawn.GetComponent<EffectView>();
        }

        /// <summary>
        /// This is the only place that changes _currentArtefactState. An unsupported state is still
        /// recorded; it is logged and no objects are toggled.
        /// </summary>
        private void UpdateVisual(ArtefactCollectionSlotViewState targetState)
        {
            _currentArtefactState = targetState;
            switch (targetState)
            {
                case ArtefactCollectionSlotViewState.Locked:
                    _lockIcon.gameObject.SetActive(true);
                    _backContainer.SetActive(false);
                    break;
                case ArtefactCollectionSlotViewState.InProgress:
                    _levelLabel.gameObject.SetActive(true);
                    _lockIcon.gameObject.SetActive(false);
                    _backContainer.SetActive(true);
                    _progressBar.gameObject.SetActive(true);
                    _infoBackImage.SetActive(false);
                    _infoLabel.gameObject.SetActive(false);
                    break;
                case ArtefactCollectionSlotViewState.CanUpgrade:
                    _levelLabel.gameObject.SetActive(true);
                    _lockIcon.gameObject.SetActive(false);
                    _backContainer.SetActive(true);
                    _progressBar.gameObject.SetActive(false);
                    _infoBackImage.SetActive(true);
                    _infoLabel.gameObject.SetActive(true);
                    break;
                case ArtefactCollectionSlotViewState.MaxLevel:
                    _levelLabel.gameObject.SetActive(true);
                    _lockIcon.gameObject.SetActive(false);
                    _backContainer.SetActive(true);
                    _progressBar.gameObject.SetActive(false);
                    _infoBackImage.SetActive(false);
                    _infoLabel.gameObject.SetActive(true);
                    break;
                case ArtefactCollectionSlotViewState.Empty:
                    _levelLabel.gameObject.SetActive(false);
                    _lockIcon.gameObject.SetActive(false);
                    _backContainer.SetActive(true);
                    _progressBar.gameObject.SetActive(false);
                    _infoBackImage.SetActive(false);
                    _infoLabel.gameObject.SetActive(true);
                    break;
                default:
                    Log.e("Unsupported state!");
                    break;
            }
        }

        #endregion

        public override void OnClicked()
        {
            base.OnClicked();
        }
    }
}
