/*
 * The missions screen (MainMenuMissionsScreen's window): the campaign's difficulties as tabs, the
 * chosen difficulty's acts (chapters) and the chosen act's missions, each shown open or locked by
 * what the player has completed (IUserMissionsDataProvider). A tab, act or mission that is locked
 * says why in an alert; an open act is chosen (its missions listed), and the act already chosen,
 * once mastered with its reward not taken, asks for the reward (OnTryCollectRewardFromAct); an
 * open mission is handed on (OnButtonMissionClicked). RefreshActs and RefreshMissions draw again
 * from the player's data. At first the difficulty is the first open one, the act the last open one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.CommonData;
using Shared.Meta;
using UISystem;

namespace Client.UI
{
    /// <summary>
    /// Serves as data source and delegate for the acts scroll only; the missions scroll gets a
    /// MissionScrollController of its own, built anew on each showing.
    /// </summary>
    public class GUIMissionsScreenController : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate
    {
        /// <summary>
        /// Returned for every act index, so every act cell is cast to ChapterView.
        /// </summary>
        private const string CHAPTER_CELL_KEY = "chapter";

        /// <summary>
        /// Public fields that may stay null; each is checked before it is invoked.
        /// </summary>
        public Action<string> OnButtonMissionClicked;
        public Action<string> OnTryCollectRewardFromAct;

        private readonly IMissionsDescriptionProvider _missions;
        private readonly IUserMissionsDataProvider _userData;
        /// <summary>
        /// Rebuilt by RefreshActs in the order of the difficulty's ChaptersInfo; the acts scroll
        /// reads it by index.
        /// </summary>
        private readonly List<ChapterInfoData> _chapters = new List<ChapterInfoData>();
        private MissionScrollController _missionScroll;
        /// <summary>
        /// Undefined only until the first showing; the value is kept across hides, so reopening the
        /// screen keeps the chosen difficulty.
        /// </summary>
        private DifficultyLevel _difficulty = DifficultyLevel.Undefined;
        /// <summary>
        /// Null when the difficulty has no open act.
        /// </summary>
        private string _selectedChapterUid;

        public GUIMissionsScreenController(IMissionsDescriptionProvider missions, IUserMissionsDataProvider userData)
            : base(null, UISystem.Constants.WindowType.GUI_missions_screen)
        {
            _missions = missions;
            _userData = userData;
        }

        private GUIMissionsScreenView LocalView
        {
            get { return View as GUIMissionsScreenView; }
        }

        private IMissionsData Data
        {
            get { return _missions.MissionsDescription; }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            foreach (DifficultyTabView tab in LocalView.DifficultyTabs)
            {
                // Removing before adding keeps a single subscription per tab if the window is
                // shown again without a hide in between.
                tab.Command.Clicked -= HandleDifficultyClick;
                tab.Command.Clicked += HandleDifficultyClick;
            }
            LocalView.ChaptersScroll.Setup(this, this);
            _missionScroll = new MissionScrollController(LocalView.MissionsScroll);
            _missionScroll.OnButtonMissionClicked = HandleMissionClick;
            LocalView.MissionsScroll.Setup(_missionScroll, _missionScroll);
            if (_difficulty == DifficultyLevel.Undefined)
            {
                // The first open difficulty, else the first listed even if locked. With [Normal
                // open, Hard locked] this gives Normal, and with none listed it falls back to
                // Normal.
                IDifficultyInfo open = Data.Difficulties.FirstOrDefault(d => _userData.IsDifficultyEnabled(d.Level)) ?? Data.Difficulties.FirstOrDefault();
                _difficulty = open != null ? open.Level : DifficultyLevel.Normal;
            }
        }

        public override void OnWindowDidShow()
        {
            base.OnWindowDidShow();
            // Drawn here rather than in OnWindowWillShow, since RefreshActs and RefreshMissions
            // return at once while IsActive is false.
            RefreshActs();
        }

        public override void OnWindowWillHide()
        {
            foreach (DifficultyTabView tab in LocalView.DifficultyTabs)
                tab.Command.Clicked -= HandleDifficultyClick;
            LocalView.ChaptersScroll.Clear();
            LocalView.MissionsScroll.Clear();
            base.OnWindowWillHide();
        }

        /// <summary>
        /// The difficulty's acts again from the player's data (the act chosen kept while it is
        /// there), then the chosen act's missions.
        /// </summary>
        public void RefreshActs()
        {
            // A call while the window is hidden does nothing; the next showing redraws everything
            // through OnWindowDidShow.
            if (!IsActive())
                return;
            foreach (DifficultyTabView tab in LocalView.DifficultyTabs)
            {
                if (_userData.IsDifficultyEnabled(tab.Difficulty))
                    tab.SetAvalible();
                else
                    tab.SetLocked();
                tab.State = tab.Difficulty == _difficulty ? ButtonState.Selected : ButtonState.Unselected;
            }
            _chapters.Clear();
            IDifficultyInfo difficulty = Data.GetDifficulty(_difficulty);
            if (difficulty != null)
            {
                foreach (IChapterInfo chapter in difficulty.ChaptersInfo)
                {
                    // StarsMax counts three stars per mission; for example, eight missions give
                    // 24.
                    _chapters.Add(new ChapterInfoData
                    {
                        ChapterUid = chapter.Uid,
                        ChapterName = I2.Loc.ScriptLocalization.Get(chapter.Name),
                        IsEnabled = _userData.IsChapterEnabled(chapter.Uid),
                        StarsAchived = _userData.GetChapterStars(chapter.Uid),
                        StarsMax = chapter.MissionsCount * 3,
                        IsChapterMastered = _userData.IsChapterMastered(chapter.Uid),
                        IsRewardClaimed = _userData.IsChapterRewardClaimed(chapter.Uid),
                    });
                }
            }
            // The chosen act is kept only while it is still listed and open; otherwise the last
            // open act is taken. For acts A and B open and C locked, that is B. If none are open,
            // the choice is null.
            if (!_chapters.Any(c => c.ChapterUid == _selectedChapterUid && c.IsEnabled))
            {
                ChapterInfoData last = _chapters.LastOrDefault(c => c.IsEnabled);
                _selectedChapterUid = last != null ? last.ChapterUid : null;
            }
            foreach (ChapterInfoData chapter in _chapters)
                chapter.IsSelected = chapter.ChapterUid == _selectedChapterUid;
            // Reset comes after the list and its IsSelected flags are rebuilt, so the cells draw
            // the new data.
            LocalView.ChaptersScroll.Reset();
            RefreshMissions();
        }

        /// <summary>
        /// The chosen act's missions again from the player's data.
        /// </summary>
        public void RefreshMissions()
        {
            if (!IsActive())
                return;
            // With no chapter found, the labels are blanked and an empty mission list is drawn.
            IChapterInfo chapter = Data.GetChapter(_selectedChapterUid);
            var missions = new List<MissionInfoData>();
            if (chapter != null)
            {
                foreach (IMissionInfo mission in chapter.MissionsInfo)
                {
                    var record = _userData.GetMissionData(mission.Uid);
                    missions.Add(new MissionInfoData
                    {
                        MissionUid = mission.Uid,
                        MissionName = I2.Loc.ScriptLocalization.Get(mission.DisplayName),
                        MissionIconPath = mission.IconPath,
                        RequiredHeroesPower = mission.RequiredHeroesPower,
                        IsEnabled = _userData.IsMissionEnabled(mission.Uid),
                        StarsAchieved = record != null && record.IsCompleted ? record.Stars : 0,
                    });
                }
                // Only the last open mission gets IsLastAvalible. For open, open and locked it is
                // index 1; with none open, no mission is marked. The changed element is written
                // back into the list.
                int last = missions.FindLastIndex(m => m.IsEnabled);
                if (last >= 0)
                {
                    MissionInfoData lastOpen = missions[last];
                    lastOpen.IsLastAvalible = true;
                    missions[last] = lastOpen;
                }
                // If the act is missing from _chapters, the stars label is left empty.
                ChapterInfoData shown = _chapters.Find(c => c.ChapterUid == chapter.Uid);
                LocalView.SetChapterInfo(I2.Loc.ScriptLocalization.Get(chapter.Name),
                    shown != null ? string.Format("{0}/{1}", shown.StarsAchived, shown.StarsMax) : string.Empty);
            }
            else
            {
                LocalView.SetChapterInfo(string.Empty, string.Empty);
            }
            // Always set, even when empty, so the previous act's missions disappear.
            _missionScroll.SetMissionsMap(missions.ToArray());
        }

        private void HandleDifficultyClick(View sender)
        {
            var tab = sender as DifficultyTabView;
            // Clicking the tab already chosen does nothing.
            if (tab == null || tab.Difficulty == _difficulty)
                return;
            if (!_userData.IsDifficultyEnabled(tab.Difficulty))
            {
                ShowLocked(_userData.GetLockedMessageForDifficulty(tab.Difficulty));
                // Redraws the tab states so the selection stays on the current difficulty after
                // the refused click.
                RefreshActs();
                return;
            }
            _difficulty = tab.Difficulty;
            // Cleared so RefreshActs picks the last open act of the new difficulty.
            _selectedChapterUid = null;
            RefreshActs();
        }

        private void HandleChapterClick(ChapterView cell)
        {
            ChapterInfoData chapter = _chapters.Find(c => c.ChapterUid == cell.ChapterUid);
            if (chapter == null)
                return;
            // A second click on the chosen act asks for its reward only when it is mastered and
            // the reward is unclaimed; otherwise it does nothing. The flags come from the last
            // RefreshActs.
            if (chapter.ChapterUid == _selectedChapterUid)
            {
                if (chapter.IsChapterMastered && !chapter.IsRewardClaimed && OnTryCollectRewardFromAct != null)
                    OnTryCollectRewardFromAct(chapter.ChapterUid);
                return;
            }
            // Checked after the selected case, so only a different act can raise the locked alert.
            if (!chapter.IsEnabled)
            {
                ShowLocked(_userData.GetLockedMessageForChapter(chapter.ChapterUid));
                return;
            }
            _selectedChapterUid = chapter.ChapterUid;
            RefreshActs();
        }

        private void HandleMissionClick(string missionUid)
        {
            // Checked against the player's current data, not against the IsEnabled drawn in the
            // cell.
            if (!_userData.IsMissionEnabled(missionUid))
            {
                ShowLocked(_userData.GetLockedMessageForMission(missionUid));
                return;
            }
            if (OnButtonMissionClicked != null)
                OnButtonMissionClicked(missionUid);
        }

        private static void ShowLocked(string message)
        {
            var alert = WidgetAlertPopupController.CreateWarningAlert(I2.Loc.ScriptLocalization.Get("missions_screen/locked_title"), message);
            // Shown on the Blocker layer, above this screen.
            WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
        }

        #region IScrollViewDataSource (the acts)

        int IScrollViewDataSource.GetCellsCount()
        {
            return _chapters.Count;
        }

        void IScrollViewDataSource.UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            ((ChapterView)cell).SetupView(_chapters[index]);
        }

        string IScrollViewDataSource.GetCellTypeKeyForIndex(int index)
        {
            return CHAPTER_CELL_KEY;
        }

        #endregion

        #region IScrollViewDelegate (the acts)

        /// <summary>
        /// Cells are reused, so the handler is removed before it is added, keeping one subscription
        /// per drawn cell; CellWillHide removes it again.
        /// </summary>
        void IScrollViewDelegate.CellWillDraw(UIScrollViewCell cell)
        {
            var chapter = (ChapterView)cell;
            chapter.OnChapterClicked -= HandleChapterClick;
            chapter.OnChapterClicked += HandleChapterClick;
        }

        void IScrollViewDelegate.CellWillHide(UIScrollViewCell cell)
        {
            ((ChapterView)cell).OnChapterClicked -= HandleChapterClick;
        }

        void IScrollViewDelegate.TableReloaded()
        {
        }

        #endregion
    }
}
