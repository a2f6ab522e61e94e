/*
 * One hero of a hero scroll (LobbyHeroScrollView): the hero's name on a button; a tap raises
 * OnLobbyCellClick with the cell, whose CellData names the hero. Its state is kept for the scroll's
 * delegate (IHeroScrollDelegate).
 */
using System;
using TMPro;
using UISystem;
using UnityEngine;

namespace Client
{
    public class LobbyCell : UIScrollViewCell
    {
        [SerializeField]
        UIButtonView _btnHero;
        [SerializeField]
        TextMeshProUGUI _lblName;

        LobbyCellState _state;

        public event Action<LobbyCell> OnLobbyCellClick;

        public HeroLobbyInfo CellData { get; private set; }

        public void Setup(HeroLobbyInfo info)
        {
            CellData = info;
            _lblName.text = info.Name;
        }

        public LobbyCellState GetState()
        {
            return _state;
        }

        public void SetState(LobbyCellState state)
        {
            _state = state;
        }

        public override void Show(int priority)
        {
            base.Show(priority);
            _btnHero.Command.Clicked += HandleHeroClick;
        }

        public override void Hide()
        {
            _btnHero.Command.Clicked -= HandleHeroClick;
            base.Hide();
        }

        void HandleHeroClick(View button)
        {
            if (OnLobbyCellClick != null)
                OnLobbyCellClick(this);
        }
    }
}
