/*
 * The before-battle window (3_4_beforebattle_screen): the hero pick of a battle's team, shown by
 * SyncLobby while the team picks heroes (WaitAcceptHeroes). The heroes the player owns, one
 * LobbyCell each in a LobbyHeroScrollView; a tap on one raises HeroPicked with its id.
 */
using System;
using System.Collections.Generic;
using Shared.Protocol.PlayerContext;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIBeforeBattleScreenController : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate, IHeroScrollDelegate
    {
        private const string CellKey = "hero";

        private readonly List<HeroLobbyInfo> _cells;

        public Action<short> HeroPicked = id => { };

        public GUIBeforeBattleScreenController(Heroes heroes)
            : base(null, UISystem.Constants.WindowType.GUI_3_4_beforebattle_screen)
        {
            _cells = GUIHeroRosterScreenController.LobbyInfos(heroes);
        }

        private GUIBeforeBattleScreenView LocalView
        {
            get { return View as GUIBeforeBattleScreenView; }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.HeroesScroll.Setup(this, this, this);
            LocalView.HeroesScroll.HeroTapped = hero => HeroPicked(hero.HeroID);
            LocalView.HeroesScroll.Show(LocalView.HeroesScroll.GetPriority());
        }

        #region IScrollViewDataSource

        public int GetCellsCount()
        {
            return _cells.Count;
        }

        public void UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            ((LobbyCell)cell).Setup(_cells[index]);
        }

        public string GetCellTypeKeyForIndex(int index)
        {
            return CellKey;
        }

        public Vector2? GetCellSizeForIndex(UIScrollViewCell cell, int index, Vector2 parentSize)
        {
            return null;
        }

        #endregion

        #region IScrollViewDelegate

        public void CellWillDraw(UIScrollViewCell cell)
        {
        }

        public void CellWillHide(UIScrollViewCell cell)
        {
        }

        public void TableReloaded()
        {
        }

        #endregion

        #region IHeroScrollDelegate

        public LobbyCellState UpdateStateForCellAtIndex(int index, LobbyCellState currentState)
        {
            return currentState;
        }

        public void CellStatesUpdated()
        {
        }

        #endregion
    }
}
