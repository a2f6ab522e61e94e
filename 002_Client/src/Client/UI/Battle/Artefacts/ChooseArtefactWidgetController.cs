/*
 * Drives the artefact-choosing window. It builds cell data for the current tab and the recommended
 * filter, serves that data to a scroll table as its data source and delegate, shows details for
 * the selected artefact and the player's slot row, and raises callbacks to activate an artefact or
 * to close. OnWindowWillShow resets the selection and hooks up view, unit and tutorial-visibility
 * handlers; OnWindowDidHide undoes them and cancels any scheduled close. Refresh is the single
 * rebuild path, run on tab, filter or unit changes, and does nothing while PlayerUnit is null. An
 * activation that fills the last free slot schedules a close half a second later.
 */
using UISystem;
using Shared.CommonData;
using Utils;
using Shared.Battle;
using Client.CoreLoop;
using System.Collections.Generic;
using Client.Core;
using System;
using Shared.Battle.Artefacts;
using Shared;
using Client.Visual.Controllers;
using I2.Loc;
namespace Client.UI.Battle.Artefacts
{
    sealed class ChooseArtefactWidgetController : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate, ITabViewDelegate
    {
        /// <summary>
        /// Invoked with the selected artefact's description id when Activate is pressed; it is
        /// called without a null check, so it must be assigned before the window is used.
        /// </summary>
        public ArtefactsController.OnArtefactShouldActivateEventHandler OnArtefactShouldActivate;
        /// <summary>
        /// Receives true when closing after an activation (CloseAfterEffectActivation) and false
        /// for a plain close from the close button.
        /// </summary>
        public Action<bool> OnShouldCloseAndPlayEffect;

        private IArtefactsData artefactsData;
        private IUnitDescriptions unitDescriptions;
        /// <summary>
        /// Tab index: 1 to 4 select Magic, Damage, Control and Toughness, and any other value,
        /// including the initial 0, selects all artefacts.
        /// </summary>
        private int currentCategoryIndex = 0;
        /// <summary>
        /// Cell currently drawn as selected; it is set by UpdateCellAtIndex when a drawn cell
        /// matches _selectedArtefactID, and by a click.
        /// </summary>
        private ArtefactItemCell _selectedCell;
        /// <summary>
        /// Backing list for the table; it is cleared and refilled in place on each Refresh.
        /// </summary>
        private List<ArtefactItemCellData> artefactsForCurrentCategory = new List<ArtefactItemCellData>();
        /// <summary>
        /// -1 means nothing is selected. It is reset on every show and then filled by
        /// SelectFirstArtefactInTable.
        /// </summary>
        private short _selectedArtefactID;
        private bool isStarredFilterSelected = false;

        private readonly IVisibilityController _visibilityController;
        private WindowElementVisibiltyWrapper _closeButtonVisibilityHanlder;
        private WindowElementVisibiltyWrapper _activateButtonVisibilityHanlder;

        private IUnit playerUnit;

        public ChooseArtefactWidgetController(IPlayerData playerData, IVisibilityController visibilityController) :
            base(null, Constants.WindowType.ChooseArtefactWidget)
        {
            // The artefacts data is read once here and reused for every lookup that follows.
            artefactsData = playerData.ArtefactsData.Get();
            _visibilityController = visibilityController;
        }

        #region IScrollViewDataSource
        public int GetCellsCount()
        {
            return artefactsForCurrentCategory.Count;
        }

        /// <summary>
        /// Indexes past the list leave the cell untouched. Selection is recomputed on every update,
        /// so _selectedCell ends up as the most recently drawn matching cell.
        /// </summary>
        public void UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            ArtefactItemCell artefactCell = cell as ArtefactItemCell;
            if (index < artefactsForCurrentCategory.Count)
            {
                ArtefactItemCellData cellData = artefactsForCurrentCategory[index];
                artefactCell.DescID = cellData.DescID;
                artefactCell.SetIcon(cellData.Icon, cellData.IsSpark);
                artefactCell.Level = cellData.Level;
                artefactCell.State = cellData.State;
                artefactCell.IsRecommended = cellData.IsRecommended;

                if (artefactCell.DescID == _selectedArtefactID)
                {
                    artefactCell.IsSelected = true;
                    _selectedCell = artefactCell;
                }
                else
                {
                    artefactCell.IsSelected = false;
                }
            }
        }

        public string GetCellTypeKeyForIndex(int index)
        {
            return null;
        }

        /// <summary>
        /// The click handler is added when a cell is drawn and removed when it is hidden, so each
        /// visible cell holds one subscription.
        /// </summary>
        public void CellWillDraw(UIScrollViewCell cell)
        {
            ((cell as ArtefactItemCell) as ArtefactItemCell).OnCellClicked += HandleCellClicked;
        }

        public void CellWillHide(UIScrollViewCell cell)
        {
            ((cell as ArtefactItemCell) as ArtefactItemCell).OnCellClicked -= HandleCellClicked;
        }

        public void TableReloaded()
        {
        }

        #endregion

        #region ITabViewDelegate

        /// <summary>
        /// Called by the tab panel, which receives this controller through FiltersDelegate;
        /// changing tabs rebuilds everything through Refresh.
        /// </summary>
        void ITabViewDelegate.OnContentChanged(int categoryIndex)
        {
            currentCategoryIndex = categoryIndex;
            Refresh();
        }
        #endregion

        #region Unit
        public IUnit PlayerUnit
        {
            get
            {
                return playerUnit;
            }

            // Assigning the same unit does nothing. A different unit is always unsubscribed from
            // first, but the new one is subscribed and refreshed only while the window is active;
            // otherwise OnWindowWillShow subscribes it later.
            set
            {
                if (playerUnit != value)
                {
                    UnsubscribeForUnitEvents();

                    playerUnit = value;

                    if (IsActive())
                    {
                        SubscribeForUnitEvents();
                        Refresh();
                    }
                }
            }
        }
        #endregion

        private ChooseArtefactWidgetView LocalView
        {
            get
            {
                return View as ChooseArtefactWidgetView;
            }
        }

        /// <summary>
        /// The next slot to fill is the one whose index equals the number of active artefacts, so
        /// with two active artefacts it is slot 2. This needs PlayerUnit to be set.
        /// </summary>
        private int CurrentSlotIndex
        {
            get
            {
                return PlayerUnit.Equipment.ActiveArtefactsCount;
            }
        }

        /// <summary>
        /// The order matters: the list must be rebuilt before the table reset and the info update,
        /// because building it may choose the first artefact as the selection.
        /// </summary>
        public void Refresh()
        {
            ChooseArtefactWidgetView view = LocalView;

            if (PlayerUnit != null)
            {
                UpdateTitle();

                UpdateArtefactsForCurrentCategory();

                UpdateTable();

                UpdateSelectedArtefactInfo();

                UpdatePlayerSlotsInfo();

                CancelScheduledCloseIfThereIsFreeArtefactSlot();
            }
        }

        private void CancelScheduledCloseIfThereIsFreeArtefactSlot()
        {
            // Drops a close scheduled by OnArtefactActivated whenever the current unit still has a
            // free slot, so the window stays open.
            if (PlayerUnit.Equipment.HasFreeArtefactSlots)
            {
                Director.Instance.StateScheduler.Unschedule(CloseAfterEffectActivation, false);
            }
        }

        private void UpdateTitle()
        {
            LocalView.ScreenTitle.text = ScriptLocalization.Get(isStarredFilterSelected ? "choose_artefact_screen/artefacts_recommended_title_text" : "choose_artefact_screen/artefacts_title_text");
        }

        private void UpdateArtefactsForCurrentCategory()
        {
            this.artefactsForCurrentCategory.Clear();

            // This local shadows the field of the same name; the field is always reached through
            // this.
            IEnumerable<IArtefactData> artefactsForCurrentCategory = isStarredFilterSelected ?
                GetStarredArtefactsForCurrentCategory() :
                GetAllArtefactsForCurrentCategory();

            // Both flags describe the slot that the next activation would fill.
            bool isSlotBlocked = !PlayerUnit.Equipment.IsArtefactSlotUnlocked(CurrentSlotIndex) ;
            bool slotIsSpark = (PlayerUnit.Equipment.GetArtefactSlotType(CurrentSlotIndex) == ArtefactType.Spark);
            // The starred set is queried with the Control and Toughness categories and is used to
            // mark cells as recommended when the filter is off.
            HashSet<short> starredArtefacts = PlayerUnit.Equipment.GetStarredArtefacts(
                    (short)ArtefactCategories.Control,
                    (short)ArtefactCategories.Toughness);

            // The starred query returns null when the unit has no starred set, which leaves the
            // list empty.
            if (artefactsForCurrentCategory != null)
            {
                foreach (IArtefactData artefactDesc in artefactsForCurrentCategory)
                {
                    // With the filter on, every listed artefact comes from the starred set, so all
                    // of them are marked recommended.
                    bool isRecommenede = (isStarredFilterSelected || (starredArtefacts != null && starredArtefacts.Contains(artefactDesc.Id)));

                    ArtefactItemCellData data = new ArtefactItemCellData(
                        artefactDesc,
                        artefactsData,
                        PlayerUnit.Equipment,
                        isRecommenede);

                    // When the next slot is unlocked, only artefacts whose spark kind matches that
                    // slot are kept; for example, an unlocked Spark slot drops every non-spark
                    // artefact. A locked slot shows all artefacts.
                    if (!isSlotBlocked && data.IsSpark != slotIsSpark)
                    {
                        continue;
                    }

                    this.artefactsForCurrentCategory.Add(data);
                }
            }

            // Sorting happens before the default pick, so the first artefact in sorted order
            // becomes the selection.
            this.artefactsForCurrentCategory.Sort(ArtefactItemCellData.Compare);

            SelectFirstArtefactInTable();
        }

        private void SelectFirstArtefactInTable()
        {
            // Only fills an empty selection (-1 after show). Switching tabs keeps the earlier
            // selection even if the new list does not contain it.
            if (_selectedArtefactID == -1 && artefactsForCurrentCategory.Count > 0)
            {
                _selectedArtefactID = artefactsForCurrentCategory[0].DescID;
            }
        }

        private IEnumerable<IArtefactData> GetAllArtefactsForCurrentCategory()
        {
            IEnumerable<IArtefactData> artefactsForCurrentCategory = null;

            // The index-to-category mapping here must stay in step with the one in
            // GetStarredArtefactsForCurrentCategory.
            switch (currentCategoryIndex)
            {
                case 1:
                    {
                        artefactsForCurrentCategory = artefactsData.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Magic);
                        break;
                    }
                case 2:
                    {
                        artefactsForCurrentCategory = artefactsData.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Damage);
                        break;
                    }
                case 3:
                    {
                        artefactsForCurrentCategory = artefactsData.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Control);
                        break;
                    }
                case 4:
                    {
                        artefactsForCurrentCategory = artefactsData.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Toughness);
                        break;
                    }
                default:
                    {
                        artefactsForCurrentCategory = artefactsData.ArtefactsDescriptions.AllArtefacts;
                        break;
                    }
            }

            return artefactsForCurrentCategory;
        }

        private IEnumerable<IArtefactData> GetStarredArtefactsForCurrentCategory()
        {
            // Uses the same starred query as UpdateArtefactsForCurrentCategory.
            HashSet<short> starredArtefacts = PlayerUnit.Equipment.GetStarredArtefacts(
                (short)ArtefactCategories.Control,
                (short)ArtefactCategories.Toughness);

            if (starredArtefacts != null)
            {
                List<IArtefactData> artefacts = new List<IArtefactData>();
                foreach (short artefactId in starredArtefacts)
                {
                    // Each starred id is resolved to its description and kept only if it matches
                    // the current tab's category; the default tab keeps every starred artefact.
                    IArtefactData descId = artefactsData.ArtefactsDescriptions.GetDescription(artefactId);

                    switch (currentCategoryIndex)
                    {
                        case 1:
                            if (descId.MatchesCategories(ArtefactCategories.Magic))
                            {
                                artefacts.Add(descId);
                            }
                            break;
                        case 2:
                            if (descId.MatchesCategories(ArtefactCategories.Damage))
                            {
                                artefacts.Add(descId);
                            }
                            break;
                        case 3:
                            if (descId.MatchesCategories(ArtefactCategories.Control))
                            {
                                artefacts.Add(descId);
                            }
                            break;
                        case 4:
                            if (descId.MatchesCategories(ArtefactCategories.Toughness))
                            {
                                artefacts.Add(descId);
                            }
                            break;
                        default:
                            artefacts.Add(descId);
                            break;
                    }
                }

                return artefacts;
            }

            // Null signals that the unit has no starred set; the caller treats it as an empty
            // list.
            return null;
        }

        #region Event handlers
        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();

            // Clearing the selection here lets the first Refresh select the top artefact.
            _selectedArtefactID = -1;

            ChooseArtefactWidgetView view = LocalView;
            // The filter flag survives between openings, so the toggle is restored from it instead
            // of the other way round.
            view.IsRecommendedFilterEnabled = isStarredFilterSelected;

            SubscribeForUIEvents();
            // This subscribes only if a unit is already assigned; otherwise the PlayerUnit setter
            // has to do it.
            SubscribeForUnitEvents();
            RegisterUIElementsInTutorial();
        }

        private void RegisterUIElementsInTutorial()
        {
            // Each button is handed to the visibility controller as a wrapper whose callbacks set
            // its visibility and highlight on the view.
            _closeButtonVisibilityHanlder = new WindowElementVisibiltyWrapper(Shared.Battle.HUDElement.CloseArtifactButton, SetCloseButtonVisible, SetCloseButtonHightlightu);
            _visibilityController.RegisterElement(_closeButtonVisibilityHanlder, true);

            _activateButtonVisibilityHanlder = new WindowElementVisibiltyWrapper(Shared.Battle.HUDElement.ActivateArtifactButton, SetActivateButtonVisible, SetActivateButtonHightlight);
            _visibilityController.RegisterElement(_activateButtonVisibilityHanlder, true);
        }

        private void SubscribeForUIEvents()
        {
            ChooseArtefactWidgetView view = LocalView;

            view.OnRecommendedValueChanged = OnRecommendedValueChanged;

            view.CloseButton.Command.Clicked += OnCloseButton;

            view.FiltersDelegate = this;

            // The controller acts as both the table's data source and its delegate.
            view.ArtefactsTable.Setup(this, this);

            // These are assignments rather than +=, so a repeated subscribe replaces the handler;
            // UnsubscribeForUIEvents sets them back to null.
            view.SlotsView.OnSlotClicked = OnSlotClicked;

            view.ArtefactInfoView.OnActivate = OnActivateArtefact;
        }

        public override void OnWindowDidHide()
        {
            base.OnWindowDidHide();

            UnsubscribeForUIEvents();
            UnsubscribeForUnitEvents();
            UnregisterUIElementsInTutorial();

            // Cancels a pending close so it cannot fire after the window has been hidden.
            Director.Instance.StateScheduler.Unschedule(CloseAfterEffectActivation, false);
        }

        private void UnregisterUIElementsInTutorial()
        {
            _visibilityController.UnregisterElement(_closeButtonVisibilityHanlder);
            _visibilityController.UnregisterElement(_activateButtonVisibilityHanlder);

            _closeButtonVisibilityHanlder = null;
            _activateButtonVisibilityHanlder = null;
        }

        private void UnsubscribeForUIEvents()
        {
            ChooseArtefactWidgetView view = LocalView;

            view.CloseButton.Command.Clicked -= OnCloseButton;

            view.FiltersDelegate = null;
            
            view.OnRecommendedValueChanged = null;

            view.SlotsView.OnSlotClicked = null;

            view.ArtefactInfoView.OnActivate = null;
        }

        private void SubscribeForUnitEvents()
        {
            if (PlayerUnit != null)
            {
                PlayerUnit.Equipment.OnArtefactActivated += OnArtefactActivated;
            }
        }

        /// <summary>
        /// Plays the slot effect, and if that activation used the last free slot, schedules a close
        /// 0.5 seconds later so the effect stays visible.
        /// </summary>
        private void OnArtefactActivated(byte slotIndex, short artefactID)
        {
            LocalView.SlotsView.PlayActivateArtefactFX(slotIndex);
            if (PlayerUnit != null && !PlayerUnit.Equipment.HasFreeArtefactSlots)
            {
                Director.Instance.StateScheduler.Schedule(CloseAfterEffectActivation, 0.5f);
            }
        }

        private void UnsubscribeForUnitEvents()
        {
            if (PlayerUnit != null)
            {
                PlayerUnit.Equipment.OnArtefactActivated -= OnArtefactActivated;
            }
        }

        /// <summary>
        /// Deselects the close button's visibility wrapper before asking the owner to close without
        /// the effect.
        /// </summary>
        private void OnCloseButton(View v)
        {
            _closeButtonVisibilityHanlder.Deselect();
            Close();
        }

        private void Close()
        {
            if (OnShouldCloseAndPlayEffect != null)
            {
                OnShouldCloseAndPlayEffect(false);
            }
        }

        private void CloseAfterEffectActivation()
        {
            if (OnShouldCloseAndPlayEffect != null)
            {
                OnShouldCloseAndPlayEffect(true);
            }
        }

        private void OnActivateArtefact()
        {
            // The selected id is resolved through the player's own artefacts, and that artefact's
            // DescId is what gets sent out.
            IPlayerArtefact artefact = PlayerUnit.Equipment.PlayerArtefactsInfo.ArtefactByID(_selectedArtefactID);
            OnArtefactShouldActivate(artefact.DescId);
            _activateButtonVisibilityHanlder.Deselect();
        }
        #endregion

        /// <summary>
        /// Changing the filter also swaps the title key through Refresh.
        /// </summary>
        private void OnRecommendedValueChanged(bool isSelected)
        {
            isStarredFilterSelected = isSelected;
            Refresh();
        }

        private void UpdatePlayerSlotsInfo()
        {
            ChooseArtefactWidgetView view = LocalView;

            // The slot count is set before the loop that fills each slot.
            view.SlotsView.SlotsCount = PlayerUnit.Equipment.ArtefactSlotsCount;

            for (int i = 0; i < PlayerUnit.Equipment.ArtefactSlotsCount; i++)
            {
                bool isActive = PlayerUnit.Equipment.IsArtefactSlotActive(i);
                bool isShardSlot = PlayerUnit.Equipment.GetArtefactSlotType(i) == ArtefactType.Spark;

                if (isActive) // active slots
                {
                    IPlayerArtefact artefact = PlayerUnit.Equipment.GetSlotArtefact(i);
                    IArtefactData descriptionData = artefactsData.ArtefactsDescriptions.GetDescription(artefact.DescId);
                    IItemData itemData = artefactsData.InventoryDescriptions.GetItemData(descriptionData.ShardItemId);
                    view.SlotsView.SetActiveSlot(i, ResourceSystem.Instance.LoadAsset<Sprite>(itemData.Icon), isShardSlot, artefact.Level, artefact.DescId);
                }
                else // Empty slots
                {
                    // Only the next slot in order, and only while it is unlocked, is marked
                    // available.
                    bool isAvailable = (i == CurrentSlotIndex && PlayerUnit.Equipment.IsArtefactSlotUnlocked(i));

                    // The second argument is 2 * (i + 1), which gives 2, 4 and 6 for slots 0, 1
                    // and 2.
                    view.SlotsView.SetEmptySlot(i, (2 * (i + 1)), isShardSlot, isAvailable);
                }
            }

            // Highlights the slot that holds the selected artefact, if one does.
            view.SlotsView.SetSelectedSlot(_selectedArtefactID);
        }

        private void UpdateSelectedArtefactInfo()
        {
            var desc = artefactsData.ArtefactsDescriptions.GetDescription(_selectedArtefactID);

            ArtefactItemCellData cellData = new ArtefactItemCellData(
                desc,
                artefactsData,
                PlayerUnit.Equipment,
                false);

            ChooseArtefactWidgetView view = LocalView;
            // The info panel is given freshly built ArtefactInfoData for the current selection.
            view.ArtefactInfoView.Data = new ArtefactInfoData(desc, artefactsData, PlayerUnit.Equipment);
        }

        private void UpdateTable()
        {
            // Reset makes the table draw its cells again from this data source.
            LocalView.ArtefactsTable.Reset();
        }

        #region Table
        private void HandleCellClicked(ArtefactItemCell cell)
        {
            // A click updates the selection directly, without a table reset: the old cell is
            // unmarked, the new one marked, and the slot highlight and info panel follow.
            _selectedArtefactID = (short)cell.DescID;
            ChangeCellSelection(cell);
            LocalView.SlotsView.SetSelectedSlot(_selectedArtefactID);
            UpdateSelectedArtefactInfo();
        }

        private void ChangeCellSelection(ArtefactItemCell cell)
        {
            if (_selectedCell != null)
            {
                _selectedCell.IsSelected = false;
            }

            _selectedCell = cell;

            if (_selectedCell != null)
            {
                _selectedCell.IsSelected = true;
            }
        }
        #endregion

        private void OnSlotClicked(short artefactDescID)
        {
            // A slot click selects the artefact in that slot, which may be anywhere in the table
            // or missing from it.
            _selectedArtefactID = artefactDescID;

            // Dont need to update whole slot view, because there cant be any changes
            LocalView.SlotsView.SetSelectedSlot(_selectedArtefactID);
            UpdateTable(); // Table needs to update visible cell selection state
            UpdateSelectedArtefactInfo();
        }

        #region WindowElementVisibility
        /// <summary>
        /// These four methods are the tutorial wrappers' callbacks, and each forwards to the
        /// matching method on the view.
        /// </summary>
        private void SetCloseButtonVisible(bool value)
        {
            LocalView.ChangeVisibilityCloseButton(value);
        }

        private void SetCloseButtonHightlightu(bool value)
        {
            LocalView.ChangeVisibilityCloseButtonHighlight(value);
        }

        private void SetActivateButtonVisible(bool value)
        {
            LocalView.ChangeVisibilityActivateButton(value);
        }


        private void SetActivateButtonHightlight(bool value)
        {
            LocalView.ChangeVisibilityActivateButtonHighlight(value);
        }
        #endregion
    }
}
