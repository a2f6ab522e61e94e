/*
 * Builds a display snapshot of one artefact in ArtefactInfoData, then renders it in
 * ArtefactInfoView. The struct's constructor looks up the artefact's shard item in the inventory
 * descriptions and takes its icon and rarity from there. It takes the level from the player's
 * owned artefact and chooses one of four availability states, then loads the stat buffs and the
 * ability text and icon. Assigning Data to the view pushes every field into labels, icons, stat
 * rows and state roots. Stat rows are cached per RpgParameter and reused across assignments. The
 * activate button's handler is attached in Show and removed in Hide, and clicks are forwarded
 * through OnActivate.
 */
using System.Collections.Generic;
using Client.CoreLoop;
using Shared.Battle;
using Shared.Battle.Artefacts;
using Shared.Battle.Common;
using Shared.CommonData;
using Shared.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Client.UI.Battle.Artefacts
{
    /// <summary>
    /// Immutable value filled entirely by its constructor. A default instance has null title,
    /// icons, description and buffs, level 0, and the enum's default state and rarity.
    /// </summary>
    internal struct ArtefactInfoData
    {
        public ArtefactInfoData(IArtefactData artefactDescription, IArtefactsData artefactsData, IUnitEquipment playerEquipment)
        {
            // Type and title are set before the shard lookup, so they are filled in even when no
            // shard is found.
            isSpark = artefactDescription.Type == ArtefactType.Spark;
            title = I2.Loc.ScriptLocalization.GetUseKeyIfEmpty(
                LocalicationKeyGenerationMethods.GenerateArtefactNameKey(artefactDescription.Tag));

            var shard = artefactsData.InventoryDescriptions.GetItemData(artefactDescription.ShardItemId) as IArtefactShardItemData;
            // When the shard is missing, rarity is Common, the level is 0, the state is
            // Unavailable and the buffs are null; SetStats treats null buffs as no rows.
            if (shard == null)
            {
                icon = null;
                rarity = ArtefactRarity.Common;
                level = 0;
                abilityIcon = null;
                abilityDescription = null;
                statBuffs = null;
                state = ArtefactItemState.Unavailable;
            }
            else
            {
                icon = ResourceSystem.Instance.LoadAsset<Sprite>(shard.Icon);
                rarity = shard.Rarity;

                // Only an owned artefact gets a real level; otherwise the level is 0 and the state
                // is Unavailable.
                IPlayerArtefact playerArtefact = playerEquipment.GetAvailableArtefact(artefactDescription.Id);
                if (playerArtefact != null)
                {
                    level = playerArtefact.Level;

                    bool isActive = playerEquipment.IsActiveArtefact(artefactDescription.Id);
                    if (isActive)
                    {
                        state = ArtefactItemState.Active;
                    }
                    else
                    {
                        // The slot type is asked for at index ActiveArtefactsCount. With two
                        // active artefacts, slot index 2 is checked. If that slot's type differs
                        // from this artefact's type, or no slot is free, the state is WrongType;
                        // otherwise it is Available.
                        ArtefactType type = playerEquipment.GetArtefactSlotType(playerEquipment.ActiveArtefactsCount);
                        bool hasSlot = playerEquipment.HasFreeArtefactSlots;

                        if (artefactDescription.Type != type || !hasSlot)
                        {
                            state = ArtefactItemState.WrongType;
                        }
                        else
                        {
                            state = ArtefactItemState.Available;
                        }
                    }
                }
                else
                {
                    level = 0;
                    state = ArtefactItemState.Unavailable;
                }

                // A level of 0 falls back to level-1 data, so unowned artefacts still list the
                // stats they would give.
                statBuffs = artefactDescription.GetLevelData(level > 0 ? level : 1).Buffs;

                if (isSpark)
                {
                    // The cast assumes every description of type Spark implements
                    // ISparkArtefactData.
                    var sparkDescription = artefactDescription as ISparkArtefactData;
                    string abilityName, glorySpellDescLocKey;
                    ushort spellDescRefId;
                    // Yields the localization key for the spell description and a reference id
                    // that ResourcesHelper turns into the ability icon path.
                    sparkDescription.Spark.GetAbilityInfo(out abilityName, out glorySpellDescLocKey, out spellDescRefId);

                    abilityDescription = I2.Loc.ScriptLocalization.Get(glorySpellDescLocKey, true, Constants.SPARK_DESCRIPTION_INGAME_CHARACTERS_COUNT);
                    string iconPath = ResourcesHelper.GetGuiResource(spellDescRefId);
                    abilityIcon = ResourceSystem.Instance.LoadAsset<Sprite>(iconPath);
                }
                else
                {
                    // Non-spark artefacts take their description from a key built from the
                    // artefact tag and get no ability icon. Both branches pass the same
                    // character-count constant.
                    abilityDescription = I2.Loc.ScriptLocalization.GetUseKeyIfEmpty(
                        LocalicationKeyGenerationMethods.GenerateArtefactDescriptionKey(artefactDescription.Tag),
                        true,
                        Constants.SPARK_DESCRIPTION_INGAME_CHARACTERS_COUNT
                        );
                    abilityIcon = null;
                }
            }
        }

        public string Title
        {
            get { return this.title; }
        }

        public int Level
        {
            get { return this.level; }
        }

        public Sprite Icon
        {
            get { return this.icon; }
        }

        public bool IsSpark
        {
            get { return this.isSpark; }
        }

        public Sprite AbilityIcon
        {
            get { return this.abilityIcon; }
        }

        public string AbilityDescription
        {
            get { return this.abilityDescription; }
        }

        public ArtefactRarity Rarity
        {
            get { return this.rarity; }
        }

        public IEnumerable<IBuffData> StatBuffs
        {
            get { return this.statBuffs; }
        }

        public ArtefactItemState State
        {
            get { return this.state; }
        }

        private string title;
        private Sprite icon;
        private bool isSpark;
        private ArtefactRarity rarity;
        private Sprite abilityIcon;
        private string abilityDescription;
        private int level;
        private ArtefactItemState state;
        private IEnumerable<IBuffData> statBuffs;
    }

    /// <summary>
    /// Its only input is the write-only Data property. Besides that, it exposes OnActivate and the
    /// two visibility switches for the activate button and its highlight.
    /// </summary>
    internal sealed class ArtefactInfoView : UISystem.View
    {
        [SerializeField]
        private Image battleArtefactIcon;

        [SerializeField]
        private Image sparkIcon;

        [SerializeField]
        private TextMeshProUGUI lblTitle;

        [SerializeField]
        private TextMeshProUGUI lblRarity;

        [SerializeField]
        private TextMeshProUGUI lblType;

        [SerializeField]
        private TextMeshProUGUI lblLevel;

        [SerializeField]
        private Image abilityIcon;

        [SerializeField]
        private TextMeshProUGUI lblAbilityDescription;

        [SerializeField]
        private StatElementView statElementTemplate;

        [SerializeField]
        private Transform activeRoot;

        [SerializeField]
        private Transform availableRoot;

        [SerializeField]
        private Transform wrongTypeRoot;

        [SerializeField]
        private Transform unavailableRoot;

        [SerializeField]
        private UISystem.UIButtonView activateButton;

        [SerializeField]
        private GameObject activateButtonHighlightContainer;

        /// <summary>
        /// Invoked on activate-button clicks between Show and Hide; clicks are ignored when it is
        /// null.
        /// </summary>
        public Action OnActivate;

        /// <summary>
        /// One row per RpgParameter, created on first use and reused on later Data assignments.
        /// </summary>
        Dictionary<RpgParameter, StatElementView> statElements = new Dictionary<RpgParameter, StatElementView>();

        /// <summary>
        /// Write-only: each assignment redraws every part of the panel from the snapshot and keeps
        /// no copy of it.
        /// </summary>
        public ArtefactInfoData Data
        {
            set
            {
                SetIcon(value.Icon, value.IsSpark);
                SetLevel(value.Level);
                SetTitle(value.Title);
                SetRarity(value.Rarity);
                SetType(value.IsSpark);
                SetAbilityDescription(value.AbilityIcon, value.AbilityDescription, value.IsSpark);
                SetStats(value.StatBuffs);
                SetState(value.State);
            }
        }

        private void SetTitle(string title)
        {
            lblTitle.text = title;
        }

        private void SetRarity(ArtefactRarity rarity)
        {
            lblRarity.text = Constants.GetArtefactRarityAsLocalizedString(rarity);
        }

        private void SetType(bool isSpark)
        {
            lblType.text = Constants.GetArtefactTypeAsLocalizedString(isSpark ? ArtefactType.Spark : ArtefactType.Battle);
        }

        /// <summary>
        /// Exactly one of the two icon images is shown; the hidden one has its sprite cleared.
        /// </summary>
        private void SetIcon(Sprite icon, bool isSpark)
        {
            if (isSpark)
            {
                sparkIcon.gameObject.SetActive(true);
                sparkIcon.sprite = icon;

                battleArtefactIcon.gameObject.SetActive(false);
                battleArtefactIcon.sprite = null;
            }
            else
            {
                battleArtefactIcon.gameObject.SetActive(true);
                battleArtefactIcon.sprite = icon;

                sparkIcon.gameObject.SetActive(false);
                sparkIcon.sprite = null;
            }
        }

        private void SetLevel(int level)
        {
            // Level 0 hides the label, which happens for unowned artefacts and when the shard is
            // missing.
            if (level > 0)
            {
                lblLevel.gameObject.SetActive(true);
                lblLevel.text = Constants.GetLevelAsLocalizedString(level);
            }
            else
            {
                lblLevel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The description text is set in both cases; only spark artefacts show the ability icon's
        /// parent object.
        /// </summary>
        private void SetAbilityDescription(Sprite icon, string description, bool isSpark)
        {
            if (isSpark)
            {
                abilityIcon.transform.parent.gameObject.SetActive(true);
                abilityIcon.sprite = icon;
                lblAbilityDescription.text = description;
            }
            else
            {
                abilityIcon.transform.parent.gameObject.SetActive(false);
                abilityIcon.sprite = null;
                lblAbilityDescription.text = description;
            }
        }

        /// <summary>
        /// All rows are hidden first. Only the parameters in this buff list are reactivated, and
        /// each is moved last, so rows appear in buff order. Two buffs with the same parameter
        /// share one row, and the later value wins.
        /// </summary>
        private void SetStats(IEnumerable<IBuffData> statBuffs)
        {
            HideAllStatViews();

            if (statBuffs == null)
            {
                return;
            }

            foreach (IBuffData buff in statBuffs)
            {
                var view = GetOrCreateStatElementView(buff);
                view.gameObject.SetActive(true);
                view.transform.SetAsLastSibling();
            }
        }

        private StatElementView GetOrCreateStatElementView(IBuffData buff)
        {
            StatElementView view;
            // A cached row only gets its value refreshed; its name and icon were set when it was
            // created.
            if (statElements.TryGetValue(buff.Parameter, out view))
            {
                view.SetStatsOnly(InventoryHelper.GetRPGParamValue(buff.Parameter, buff.Value));
            }
            else
            {
                // A new row is cloned from the template and placed under the template's parent,
                // keeping local layout values.
                view = GameObject.Instantiate(statElementTemplate);
                view.transform.SetParent(statElementTemplate.transform.parent, false);
                view.SetData(
                    InventoryHelper.GetRPGParamName(buff.Parameter),
                    ResourceSystem.Instance.LoadAsset<Sprite>(InventoryHelper.GetRPGParamIconPath(buff.Parameter)),
                    InventoryHelper.GetRPGParamValue(buff.Parameter, buff.Value));
                statElements[buff.Parameter] = view;
            }

            return view;
        }

        private void HideAllStatViews()
        {
            // The template stays hidden so it never shows as a blank row.
            statElementTemplate.gameObject.SetActive(false);

            foreach (StatElementView view in statElements.Values)
            {
                view.gameObject.SetActive(false);
            }
        }

        private void SetState(ArtefactItemState state)
        {
            // One root is shown for each of the four states; the other three are hidden.
            activeRoot.gameObject.SetActive(state == ArtefactItemState.Active);
            availableRoot.gameObject.SetActive(state == ArtefactItemState.Available);
            unavailableRoot.gameObject.SetActive(state == ArtefactItemState.Unavailable);
            wrongTypeRoot.gameObject.SetActive(state == ArtefactItemState.WrongType);
        }

        public override void Show(int priority)
        {
            base.Show(priority);

            // Paired with the removal in Hide; balanced Show and Hide calls keep a single handler
            // attached.
            activateButton.Command.Clicked += OnActivateButtonClicked;
        }

        public override void Hide()
        {
            base.Hide();

            activateButton.Command.Clicked -= OnActivateButtonClicked;
        }

        private void OnActivateButtonClicked(UISystem.View button)
        {
            if (OnActivate != null)
            {
                OnActivate();
            }
        }

        public void ChangeVisibilityActivateButton(bool value)
        {
            activateButton.gameObject.SetActive(value);
        }

        public void ChangeVisibilityActivateButtonHighlight(bool value)
        {
            activateButtonHighlightContainer.SetActive(value);
        }
    }
}
