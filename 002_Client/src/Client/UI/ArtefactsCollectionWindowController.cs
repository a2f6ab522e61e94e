/*
 * Builds and runs the artefact collection screen: a tabbed, scrolling grid that shows unlocked
 * artefacts four per row, then one divider row for each locked account level followed by that
 * level's locked artefacts. Selecting a tab, or receiving new player, artefact or price data, runs
 * UpdateContent. UpdateContent rebuilds the flat lists and row counts in
 * UpdateCurrentArtefactsList and then refreshes the scroll view. The scroll view reads cells back
 * through GetCellTypeKeyForIndex and UpdateCellAtIndex, which both walk the same row layout, so
 * the lists, level dictionaries and row counts must all be rebuilt before any reload. Slot taps
 * and the test hook both go through SetSelectedElement, which keeps the selected artefact, its row
 * and the info panel in step.
 */
using Shared.CommonData;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Common;
using UISystem;
using Client.CoreLoop;
using System.Collections;

namespace Client.UI
{
    public class ArtefactsCollectionWindowController : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate, ITabViewDelegate
    {
        /// <summary>
        /// Raised by UpdateContent with the localized title of the current tab. It starts as an
        /// empty lambda so it can be invoked without a null check, and it receives null for tab
        /// numbers outside 0 to 4.
        /// </summary>
        public Action<string> OnContentChanged = (string a) => { };

        /// <summary>
        /// Cell type keys handed to the scroll view. Unlocked and locked rows are cast to
        /// ArtefactsCollectionCell, and dividers are cast to ArtefactsCollectionLevelDividerCell.
        /// </summary>
        private const string ARTEFACTS_ROW_UNLOCKED = "row";
        private const string ARTEFACTS_ROW_LOCKED = "rowLocked";
        private const string ARTEFACTS_LEVEL_DIVIDER = "divider";

        /// <summary>
        /// Number of instances of each effect preloaded into the scene pool just before the window
        /// shows.
        /// </summary>
        private const int ARTEFACTS_EFFECT_CAN_UPGRADE_COUNT = 1;
        private const int ARTEFACTS_EFFECT_ON_UPGRADE_COUNT = 1;

        /// <summary>
        /// Slots per row; every row count and slot offset below is derived from it. For example, 9
        /// artefacts fill Ceil(9/4) = 3 rows.
        /// </summary>
        private const int ARTEFACTS_IN_ROW = 4;
        
        /// <summary>
        /// Stays -1 until the tab panel reports a tab. Data updates that arrive before then fall
        /// into the default branch of GetArtefactsCollectionForIndex, so all artefacts are listed
        /// and the title is null.
        /// </summary>
        private int _tabNumberSelected = -1;
        private IArtefactsData _playerArtefacts;
        
        /// <summary>
        /// Upgrade price table. It can be null when no products value was available at
        /// construction, and then no upgrade price is attached to any artefact.
        /// </summary>
        private ArtefactUpgrade[] _artefactUpgradePrices;

        private IReadOnlyBindType<IArtefactsData> _artefactsData;
        private IReadOnlyBindType<CommonData> _commonData;
        private IReadOnlyBindType<StructuredProducts> _productsData;
        private readonly FeaturesNotification.IFeatureAvailabilityNotifier _featureNotifier;

        private readonly List<ArtefactViewData> _unlockedArtefacts = new List<ArtefactViewData>();
        private readonly List<ArtefactViewData> _lockedArtefacts = new List<ArtefactViewData>();
        /// <summary>
        /// Keyed by an artefact's required account level: the item count per level and the row
        /// count per level. After each rebuild, _lockedLevels holds each distinct level once in
        /// ascending order, which is the order the dividers appear in.
        /// </summary>
        private readonly Dictionary<int, int> _lockedLevelsElementsCount = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _lockedLevelsRowsCount = new Dictionary<int, int>();
        private readonly List<int> _lockedLevels = new List<int>();

        private Currencies _currentPlayerCurrencies;
        private int _currentPlayerLevel;
        private bool _isPremium;

        private IEnumerable<IArtefactData> _selectedArtefactsCollection;

        /// <summary>
        /// _overallRows equals the unlocked rows plus, for each locked level, one divider row and
        /// that level's item rows. _unlockedRows is the number of leading rows that hold unlocked
        /// artefacts.
        /// </summary>
        private int _overallRows;
        private int _unlockedRows;

        /// <summary>
        /// The selected artefact and the scroll row that holds it. Both are carried across rebuilds
        /// by matching the artefact in the new lists.
        /// </summary>
        private ArtefactViewData _selectedArtefactData;
        private int _selectedIndex;

        private GameObjectsPool _effectsPool;

        public ArtefactsCollectionWindowController(IReadOnlyBindType<IArtefactsData> artefactsData,
                                                  IReadOnlyBindType<CommonData> commonData,
                                                  IReadOnlyBindType<StructuredProducts> productsData,
                                                  FeaturesNotification.IFeatureAvailabilityNotifier featureNotifier)
            : base(null, UISystem.Constants.WindowType.GUI_2_31_artefacts_collection_screen)
        {
            IsFullScreen = true;

            // The null-conditional calls leave the price table null when either the binding or its
            // value is missing.
            _artefactUpgradePrices = productsData?.Get()?.ArtefactUpgrades;

            // Snapshot of player data, used until the bound update callbacks replace it.
            _playerArtefacts = artefactsData.Get();

            var currentCommonData = commonData.Get();
            _currentPlayerCurrencies = currentCommonData.Balance.ToCurrencies();
            _currentPlayerLevel = currentCommonData.PlayerLevel;
            _isPremium = currentCommonData.AccountType == AccountType.PremiumAccount;

            _commonData = commonData;
            _artefactsData = artefactsData;
            _productsData = productsData;
            _featureNotifier = featureNotifier;

            // Wires this controller to the view as tab delegate, scroll data source and scroll
            // delegate.
            localView.SetupDelegates(this, this, this);
        }

        private ArtefactsCollectionWindowView _localView;
        /// <summary>
        /// Casts View once and caches the result. While View is not an
        /// ArtefactsCollectionWindowView the result stays null, and the cast is retried on each
        /// access.
        /// </summary>
        private ArtefactsCollectionWindowView localView
        {
            get
            {
                if (_localView == null)
                {
                    _localView = View as ArtefactsCollectionWindowView;
                }
                return _localView;
            }
        }

        public void SetInfoPanelDelegate(IArtefactInfoPanelViewDelegate targetDelegate)
        {
            localView.SetInfoPanelDelegate(targetDelegate);
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            // Selects the first tab through the view after the base show. The list itself is
            // rebuilt only when ITabViewDelegate.OnContentChanged or a data callback runs.
            localView.SwitchToTab(0);
        }

        public override void HideWindow()
        {
            base.HideWindow();
            // Calls SetAllArtefactsShown on the feature notifier after the base hide has run.
            _featureNotifier.SetAllArtefactsShown();
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();

            // Bindings are attached here and detached in OnWindowDidHide, so data updates rebuild
            // the list only while the window is up. Each callback reruns UpdateContent for the
            // stored tab.
            _commonData.Bind(OnCommonDataUpdate, false);
            _artefactsData.Bind(OnArtefactsDataUpdate, false);
            _productsData.Bind(OnProductsDataUpdate, false);

            // Effect pool for the view's scene. Each configured effect name is preloaded with its
            // count, and an empty name is skipped.
            _effectsPool = GameObjectsPool.InstanceForScene(localView.gameObject.scene);
            if (!string.IsNullOrEmpty(localView.canUpgradeFx))
            {
                _effectsPool.Preload(localView.canUpgradeFx, ARTEFACTS_EFFECT_CAN_UPGRADE_COUNT);
            }
            if (!string.IsNullOrEmpty(localView.onUpgradeFx))
            {
                _effectsPool.Preload(localView.onUpgradeFx, ARTEFACTS_EFFECT_ON_UPGRADE_COUNT);
            }
            
            // Set on each show, and cleared in OnWindowDidHide before the base hide runs.
            localView.OnBtnHelpCallback = OnBtnHelp;
        }

        public override void OnWindowDidHide()
        {
            localView.OnBtnHelpCallback = null;
            base.OnWindowDidHide();

            _commonData.Detach(OnCommonDataUpdate);
            _artefactsData.Detach(OnArtefactsDataUpdate);
            _productsData.Detach(OnProductsDataUpdate);
        }

        public override string GetPathToView()
        {
            return "Assets/_DATA/GUI/windows/2_31_artefacts_collection_screen/GUI_2_31_artefacts_collection_screen.prefab";
        }

#region TabDelegates   

        /// <summary>
        /// Rebuilds with isTabChanged set, so the scroll resets and jumps to the selected row
        /// instead of only reloading.
        /// </summary>
        void ITabViewDelegate.OnContentChanged(int tabNumber)
        {
            _tabNumberSelected = tabNumber;
            UpdateContent(_tabNumberSelected, true);
        }

#endregion
#region UIScrollViewDelegate

        /// <summary>
        /// Maps a flat scroll index onto the layout: unlocked rows first, then for each level a
        /// divider followed by that level's rows. rowCounter starts one before the first locked
        /// entry, steps onto each divider, then jumps to the last row of its group. Example with 2
        /// unlocked rows, level A with 2 rows and level B with 1: index 2 is A's divider, 3 and 4
        /// are A's rows, 5 is B's divider and 6 is B's row. Indices past the layout return null.
        /// </summary>
        string IScrollViewDataSource.GetCellTypeKeyForIndex(int index)
        {
            var rowCounter = 0;
            if (index < _unlockedRows)
            {
                return ARTEFACTS_ROW_UNLOCKED;
            }
            rowCounter = _unlockedRows - 1;
            for (int i = 0, n = _lockedLevels.Count; i < n; i++)
            {
                rowCounter++;
                if (rowCounter == index)
                {
                    return ARTEFACTS_LEVEL_DIVIDER;
                }
                rowCounter += _lockedLevelsRowsCount[_lockedLevels[i]];
                if (rowCounter >= index)
                {
                    return ARTEFACTS_ROW_LOCKED;
                }
            }

            return null;
        }

        int IScrollViewDataSource.GetCellsCount()
        {
            return _overallRows;
        }

        /// <summary>
        /// Fills a cell using the same walk as GetCellTypeKeyForIndex. Unlocked rows read
        /// _unlockedArtefacts starting at index*4, and slots past the end of the list get null
        /// data.
        /// </summary>
        void IScrollViewDataSource.UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            var rowCounter = 0;
            if (index < _unlockedRows)
            {
                var rowCell = cell as ArtefactsCollectionCell;
                // The recycled cell's effects are unregistered before new slot data is set, and
                // registered again once all four slots are filled.
                rowCell.UnregisterEffects(localView);
                rowCell.rowIndex = index;
                var elementStartIndex = index * ARTEFACTS_IN_ROW;
                for (int i = 0; i < ARTEFACTS_IN_ROW; i++)
                {
                    if (elementStartIndex + i < _unlockedArtefacts.Count)
                    {
                        var loopData = _unlockedArtefacts[elementStartIndex + i];
                        rowCell.SetSlotData(i, loopData, loopData.IsSameArtefact(_selectedArtefactData), _featureNotifier);
                    }
                    else
                    {
                        rowCell.SetSlotData(i, null, false, null);
                    }
                }
                rowCell.RegisterEffects(localView);
                return;
            }
            // currentElementStart adds up the item counts of earlier levels, so it is the offset
            // of the current level's first item in _lockedArtefacts. This relies on that list
            // being sorted by level in the same ascending order as _lockedLevels.
            rowCounter = _unlockedRows - 1;
            var currentElementStart = 0;
            for (int i = 0, n = _lockedLevels.Count; i < n; i++)
            {
                rowCounter++;
                if (rowCounter == index)
                {
                    var dividerCell = cell as ArtefactsCollectionLevelDividerCell;
                    dividerCell.levelLabel.text = StringUtil.SafeFormat(ScriptLocalization.Get("artefacts_collection_screen/account_divider_label"),
                                                                        _lockedLevels[i]);
                    return;
                }
                // Row position counted from the divider: the first item row gives 1, hence the
                // (rowCellIndex - 1) below. Example: 2 unlocked rows, level A with 6 items and
                // level B with 3. Index 6 passes A and adds 6 to currentElementStart, reaches B's
                // divider at 5, gets rowCellIndex 1, fills slots 0 to 2 from
                // _lockedArtefacts[6..8] and leaves slot 3 empty.
                var rowCellIndex = index - rowCounter;
                rowCounter += _lockedLevelsRowsCount[_lockedLevels[i]];
                if (rowCounter >= index)
                {
                    var rowCell = cell as ArtefactsCollectionCell;
                    rowCell.UnregisterEffects(localView);
                    rowCell.rowIndex = index;
                    var elementStartIndex = (rowCellIndex - 1) * ARTEFACTS_IN_ROW;
                    var elementCurrentCount = _lockedLevelsElementsCount[_lockedLevels[i]];
                    for (int j = 0; j < ARTEFACTS_IN_ROW; j++)
                    {
                        if (elementStartIndex + j < elementCurrentCount)
                        {
                            var loopData = _lockedArtefacts[currentElementStart + elementStartIndex + j];
                            // Locked slots are given no feature notifier, and this branch does not
                            // call RegisterEffects.
                            rowCell.SetSlotData(j, loopData, loopData.IsSameArtefact(_selectedArtefactData), null);
                        }
                        else
                        {
                            rowCell.SetSlotData(j, null, false, null);
                        }
                    }
                    return;
                }
                else
                {
                    currentElementStart += _lockedLevelsElementsCount[_lockedLevels[i]];
                }
            }
        }

        /// <summary>
        /// The click subscription is added when a cell is drawn and removed in CellWillHide, along
        /// with its effects and feature badges, so each subscription on a recycled cell is paired
        /// with a removal.
        /// </summary>
        void IScrollViewDelegate.CellWillDraw(UIScrollViewCell cell)
        {
            var rowCell = cell as ArtefactsCollectionCell;
            if (rowCell != null)
            {
                rowCell.OnCellClick += OnSlotSelect;
            }
        }

        void IScrollViewDelegate.CellWillHide(UIScrollViewCell cell)
        {
            var rowCell = cell as ArtefactsCollectionCell;
            if (rowCell != null)
            {
                rowCell.OnCellClick -= OnSlotSelect;
                rowCell.UnregisterEffects(localView);
                rowCell.UnregisterFeatureBadges(_featureNotifier);
            }
        }

        void IScrollViewDelegate.TableReloaded()
        {
            
        }

#endregion
#region IArtefactController

        /// <summary>
        /// Order matters: the lists and row counts are recomputed before the scroll view reads them
        /// back through the data source callbacks.
        /// </summary>
        private void UpdateContent(int tabIndex, bool isTabChanged = false)
        {
            _selectedArtefactsCollection = GetArtefactsCollectionForIndex(tabIndex);
            UpdateCurrentArtefactsList(_selectedArtefactsCollection);
            UpdateScrollView(isTabChanged);
            OnContentChanged(GetTitleForTab(tabIndex));
        }

        private void UpdateScrollView(bool isTabChanged)
        {
            // Only a tab change resets the scroll and jumps to _selectedIndex. Data updates just
            // reload the cells.
            if (_overallRows == 0)
            {
                localView.ClearScroll();
            }
            else if (isTabChanged)
            {
                localView.ResetScroll();
                localView.ScrollToIndex(_selectedIndex);
            }
            else
            {
                localView.ReloadScrollData();
            }
        }

        private void UpdateCurrentArtefactsList(IEnumerable<IArtefactData> artefacts)
        {
            _unlockedArtefacts.Clear();
            _lockedArtefacts.Clear();
            _lockedLevelsElementsCount.Clear();
            _lockedLevels.Clear();

            // A null collection empties the grid and clears the selection, using row 0.
            if (artefacts == null)
            {
                _overallRows = 0;
                SetSelectedElement(null, 0);
                return;
            }

            foreach (var artefactData in artefacts)
            {
                // Each artefact is paired with its shard item data and the player's own record.
                // The resulting view state decides which list it joins.
                var shardData = _playerArtefacts.InventoryDescriptions.GetItemData(artefactData.ShardItemId) as IArtefactShardItemData;
                var playerArtefactData = _playerArtefacts.GetArtefact(artefactData.Id);
                var artefactViewData = new ArtefactViewData(_currentPlayerLevel, shardData, artefactData, playerArtefactData);
                if (artefactViewData.currentState != ArtefactCollectionSlotViewState.Locked)
                {
                    _unlockedArtefacts.Add(artefactViewData);
                    // Only CanUpgrade and InProgress artefacts look up a price. The first entry
                    // that matches the next level, the artefact type and the shard rarity wins.
                    // For example, an artefact at level 2 looks for a level-3 entry of its own
                    // type and rarity.
                    if (artefactViewData.currentState == ArtefactCollectionSlotViewState.CanUpgrade ||
                        artefactViewData.currentState == ArtefactCollectionSlotViewState.InProgress)
                    {
                        var nextLevel = playerArtefactData.Level + 1;
                        Currencies requiredCurrencies = null;
                        if (_artefactUpgradePrices != null)
                        {
                            for (int i = 0; i < _artefactUpgradePrices.Length; i++)
                            {
                                var upgradePrice = _artefactUpgradePrices[i];
                                if (upgradePrice.Level == nextLevel
                                     && upgradePrice.Type == artefactData.Type
                                     && upgradePrice.Rarity == shardData.Rarity)
                                {
                                    requiredCurrencies = upgradePrice.Price;
                                    break;
                                }
                            }
                        }
                        // A price is attached only when one was found and IsPositive holds, and
                        // the player's current balance is attached with it.
                        if (requiredCurrencies != null && requiredCurrencies.IsPositive())
                        {
                            artefactViewData.upgradeCurrencies = requiredCurrencies;
                            artefactViewData.playerCurrencies = _currentPlayerCurrencies;
                        }
                    }
                }
                else
                {
                    _lockedArtefacts.Add(artefactViewData);
                    // Locked artefacts are counted per required account level. The first artefact
                    // of a level also adds that level to _lockedLevels, so each level appears
                    // there once.
                    if (!_lockedLevelsElementsCount.ContainsKey(artefactViewData.shardData.MinAccountLevel))
                    {
                        _lockedLevelsElementsCount.Add(artefactViewData.shardData.MinAccountLevel, 1);
                        _lockedLevels.Add(artefactViewData.shardData.MinAccountLevel);
                    }
                    else
                    {
                        _lockedLevelsElementsCount[artefactViewData.shardData.MinAccountLevel]++;
                    }
                }
            }

            // Unlocked order: IsEmptyCompare first, then rarity descending, type descending, and
            // id ascending.
            _unlockedArtefacts.Sort((a, b)=>
            {
                var compareResult = a.IsEmptyCompare(b);
                if (compareResult != 0)
                {
                    return compareResult;
                }
                compareResult = b.shardData.Rarity.CompareTo(a.shardData.Rarity);
                if (compareResult != 0) return compareResult;
                compareResult = b.artefactData.Type.CompareTo(a.artefactData.Type);
                if (compareResult != 0) return compareResult;
                return a.artefactData.Id.CompareTo(b.artefactData.Id);
            });

            // Locked order: required level ascending, then the same keys as above. The level
            // grouping is what the index walks and the currentElementStart offsets depend on.
            _lockedArtefacts.Sort((a, b) =>
            {
                var compareResult = a.shardData.MinAccountLevel.CompareTo(b.shardData.MinAccountLevel);
                if (compareResult != 0) return compareResult;
                compareResult = b.shardData.Rarity.CompareTo(a.shardData.Rarity);
                if (compareResult != 0) return compareResult;
                compareResult = b.artefactData.Type.CompareTo(a.artefactData.Type);
                if (compareResult != 0) return compareResult;
                return a.artefactData.Id.CompareTo(b.artefactData.Id);
            });

            // Sorted so the dividers follow the same ascending order as _lockedArtefacts.
            _lockedLevels.Sort();

            // For example, 5 unlocked artefacts give 2 rows, and a level with 6 locked items adds
            // 1 divider row plus 2 item rows.
            _unlockedRows = Mathf.CeilToInt(_unlockedArtefacts.Count / (float)ARTEFACTS_IN_ROW);
            _overallRows = _unlockedRows;
            for (int i = 0, n = _lockedLevels.Count; i < n; i++)
            {
                _overallRows++;
                var currentRows = Mathf.CeilToInt(_lockedLevelsElementsCount[_lockedLevels[i]] / (float)ARTEFACTS_IN_ROW);
                _lockedLevelsRowsCount[_lockedLevels[i]] = currentRows;
                _overallRows += currentRows;
            }

            // GetRowIndexForData swaps in the rebuilt instance of the previously selected
            // artefact, so the info panel receives fresh data.
            var newSelectedRow = -1;
            if (GetRowIndexForData(ref _selectedArtefactData, out newSelectedRow))
            {
                SetSelectedElement(_selectedArtefactData, newSelectedRow);
            }
            else
            {
                // Falls back to the first unlocked artefact, else the first locked one, else none.
                SetSelectedElement(_unlockedArtefacts.Count > 0 ? _unlockedArtefacts[0] : (_lockedArtefacts.Count > 0 ? _lockedArtefacts[0] : null), 0);
            }
        }

        /// <summary>
        /// Finds data in the current lists, replaces it with the matching rebuilt instance and
        /// returns its scroll row. For unlocked items the row is i/4 rounded down. For locked items
        /// the walk reproduces the divider-and-rows layout. When nothing matches it returns false
        /// with index -1 and leaves data unchanged.
        /// </summary>
        private bool GetRowIndexForData(ref ArtefactViewData data, out int index)
        {
            var foundData = false;
            var overallIndex = -1;
            
            // For unlocked artefacts
            for (var i = 0; i < _unlockedArtefacts.Count; i++)
            {
                if (_unlockedArtefacts[i].IsSameArtefact(data))
                {
                    data = _unlockedArtefacts[i];
                    overallIndex = Mathf.FloorToInt(i / (float)ARTEFACTS_IN_ROW);
                    foundData = true;
                    break;
                }
            }

            if (foundData)
            {
                index = overallIndex;
                return foundData;
            }

            // Now for locked artefacts
            overallIndex = Mathf.CeilToInt(_unlockedArtefacts.Count / (float)ARTEFACTS_IN_ROW);
            var prevLevel = 0;
            var loopCounter = 0;
            for (int i = 0; i < _lockedArtefacts.Count; i++)
            {
                if (_lockedArtefacts[i].shardData.MinAccountLevel != prevLevel)
                {
                    overallIndex++;
                    if (loopCounter != i)
                    {
                        overallIndex += Mathf.CeilToInt((i - loopCounter) / (float)ARTEFACTS_IN_ROW);
                    }
                    prevLevel = _lockedArtefacts[i].shardData.MinAccountLevel;
                    loopCounter = i;
                }
                if (_lockedArtefacts[i].IsSameArtefact(data))
                {
                    data = _lockedArtefacts[i];
                    if (loopCounter != i)
                    {
                        overallIndex += Mathf.FloorToInt((i - loopCounter) / (float)ARTEFACTS_IN_ROW);
                    }
                    foundData = true;
                    break;
                }
            }

            index = foundData ? overallIndex : -1;
            return foundData;
        }

        /// <summary>
        /// Localized title for tabs 0 to 4; any other index returns null.
        /// </summary>
        private string GetTitleForTab(int tabIndex)
        {
            string tabTitle = null;
            switch (tabIndex)
            {
                case 0:
                    {
                        tabTitle = ScriptLocalization.Get("artefacts_collection_screen/tab_title_all");
                        break;
                    }
                case 1:
                    {
                        tabTitle = ScriptLocalization.Get("artefacts_collection_screen/tab_title_attack");
                        break;
                    }
                case 2:
                    {
                        tabTitle = ScriptLocalization.Get("artefacts_collection_screen/tab_title_defence");
                        break;
                    }
                case 3:
                    {
                        tabTitle = ScriptLocalization.Get("artefacts_collection_screen/tab_title_jungle");
                        break;
                    }
                case 4:
                    {
                        tabTitle = ScriptLocalization.Get("artefacts_collection_screen/tab_title_utility");
                        break;
                    }
                default:
                    break;
            }

            return tabTitle;
        }

        /// <summary>
        /// Tabs 1 to 4 filter by category; 0, -1 and any other index list all artefacts.
        /// </summary>
        private IEnumerable<IArtefactData> GetArtefactsCollectionForIndex(int tabIndex)
        {
            IEnumerable<IArtefactData> artefactsCollection;
            switch (tabIndex)
            {
                case 1:
                    {
                        artefactsCollection = _playerArtefacts.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Attack);
                        break;
                    }
                case 2:
                    {
                        artefactsCollection = _playerArtefacts.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Defense);
                        break;
                    }
                case 3:
                    {
                        artefactsCollection = _playerArtefacts.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Jungles);
                        break;
                    }
                case 4:
                    {
                        artefactsCollection = _playerArtefacts.ArtefactsDescriptions.GetArtefactsWithCategory(ArtefactCategories.Utility);
                        break;
                    }
                default:
                    {
                        artefactsCollection = _playerArtefacts.ArtefactsDescriptions.AllArtefacts;
                        break;
                    }
            }
            return artefactsCollection;
        }

#endregion
#region IArtefactCollectionCellDelegate

        /// <summary>
        /// The newly tapped artefact is passed both to the tapped row and to the previously
        /// selected row, when that is a different visible cell, so each can update against the new
        /// selection. The selection and its row are then stored.
        /// </summary>
        private void OnSlotSelect(ArtefactsCollectionCell cell, ArtefactCollectionSlotView slot)
        {
            var prevCell = localView.GetCellByIndex(_selectedIndex) as ArtefactsCollectionCell;
            var artefactData = slot.artefactViewData;

            if (prevCell != null && prevCell != cell)
            {
                prevCell.SetSelected(artefactData);
            }
            cell.SetSelected(artefactData);
            SetSelectedElement(artefactData, cell.rowIndex);
        }

        /// <summary>
        /// The flag passed to the info panel is true for non-premium accounts.
        /// </summary>
        private void SetSelectedElement(ArtefactViewData artefactViewData, int rowIndex)
        {
            if (artefactViewData != null)
            {
                _featureNotifier.SetArtefactShown(artefactViewData.artefactData.Id);
            }
            _selectedArtefactData = artefactViewData;
            _selectedIndex = rowIndex;
            localView.SetArtefactForInfoPanel(artefactViewData, !_isPremium);
        }


#endregion

        /// <summary>
        /// Plays the tap effect on the selected row only when that row comes back as an
        /// ArtefactsCollectionCell; otherwise it does nothing.
        /// </summary>
        public void ShowUpgradeEffect()
        {
            var cell = localView.GetCellByIndex(_selectedIndex) as ArtefactsCollectionCell;
            if (cell == null)
            {
                return;
            }
            cell.ShowTapEffect(localView, _selectedArtefactData);
        }
#region Test
        /// <summary>
        /// Lookup hook for tests. When the base finds no button and additionData has SlotState, the
        /// value is parsed as an ArtefactCollectionSlotViewState name, and Enum.Parse throws for an
        /// unknown name. The first unlocked artefact in that state is then selected and scrolled
        /// to, and its slot button is returned, or null.
        /// </summary>
        public override UIButtonView GetButtonByName(string name, Dictionary<string, string> additionData)
        {
            var buttonView = base.GetButtonByName(name, additionData);

            if (buttonView == null && additionData != null && additionData.Count > 0)
            {
                if (additionData.ContainsKey("SlotState"))
                {
                    var slotState = (ArtefactCollectionSlotViewState)Enum.Parse(typeof(ArtefactCollectionSlotViewState), additionData["SlotState"]);
                    var newRowIndex = -1;
                    for (int i = 0; i < _unlockedArtefacts.Count; i++)
                    {
                        if (_unlockedArtefacts[i].currentState == slotState)
                        {
                            newRowIndex = i;
                            var selData = _unlockedArtefacts[newRowIndex];
                            // The out parameter overwrites the list index with the scroll row.
                            if (GetRowIndexForData(ref selData, out newRowIndex))
                            {
                                SetSelectedElement(selData, newRowIndex);
                                UpdateScrollView(true);
                                var cell = localView.GetCellByIndex(_selectedIndex) as ArtefactsCollectionCell;
                                if (cell != null)
                                {
                                    buttonView = cell.GetSlotByData(selData);
                                }
                            }
                            break;
                        }
                    }
                }
            }

            return buttonView;
        }
#endregion
        /// <summary>
        /// Each data callback replaces its snapshot and rebuilds the stored tab without a scroll
        /// reset.
        /// </summary>
        private void OnCommonDataUpdate(CommonData data)
        {
            _currentPlayerCurrencies = data.Balance.ToCurrencies();
            _currentPlayerLevel = data.PlayerLevel;
            _isPremium = data.AccountType == AccountType.PremiumAccount;
            UpdateContent(_tabNumberSelected);
        }

        private void OnArtefactsDataUpdate(IArtefactsData data)
        {
            _playerArtefacts = data;
            UpdateContent(_tabNumberSelected);
        }
        
        private void OnProductsDataUpdate(StructuredProducts data)
        {
            _artefactUpgradePrices = data.ArtefactUpgrades;
            UpdateContent(_tabNumberSelected);
        }

        /// <summary>
        /// Opens the help popup on the high window layer with a localized title and description.
        /// </summary>
        private void OnBtnHelp()
        {
            var helpWindowController = new HelpInfoPopupController(
                ScriptLocalization.Get("artefacts_collection_screen/help_title"),
                ScriptLocalization.Get("artefacts_collection_screen/help_description"));
            WindowsPool.Instance.ShowWindow(helpWindowController, UISystem.Constants.WindowsLayer.High);
        }
    }
}
