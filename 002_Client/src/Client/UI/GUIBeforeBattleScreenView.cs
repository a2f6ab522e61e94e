/*
 * The view of the before-battle window (GUIBeforeBattleScreenController): the scroll of the heroes
 * the player may pick (its cell template "hero" a LobbyCell).
 */
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIBeforeBattleScreenView : View
    {
        [SerializeField]
        LobbyHeroScrollView _heroesScroll;

        public LobbyHeroScrollView HeroesScroll { get { return _heroesScroll; } }
    }
}
