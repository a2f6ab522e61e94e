/*
 * The before-battle window (3_4_beforebattle_screen): the hero pick of a battle's team, shown by
 * SyncLobby while the team picks heroes (WaitAcceptHeroes). The heroes the player owns, one
 * LobbyCell each in a LobbyHeroScrollView; a tap on one raises HeroPicked with its id.
 */
using System;
using Shared.Protocol.PlayerContext;

namespace Client.UI
{
    public class GUIBeforeBattleScreenController : HeroScrollWindowController
    {
        public Action<short> HeroPicked = id => { };

        public GUIBeforeBattleScreenController(Heroes heroes)
            : base(UISystem.Constants.WindowType.GUI_3_4_beforebattle_screen)
        {
            _items.AddRange(GUIHeroRosterScreenController.LobbyInfos(heroes));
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
    }
}
