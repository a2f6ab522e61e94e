/*
 * The view of the hero roster screen (GUIHeroRosterScreenController): the scroll of the player's
 * heroes (its cell template "hero" a LobbyCell) and the place the hero's description panel opens
 * in.
 */
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIHeroRosterScreenView : View
    {
        [SerializeField]
        LobbyHeroScrollView _heroesScroll;
        [SerializeField]
        GameObject _infoPanelParent;

        public LobbyHeroScrollView HeroesScroll { get { return _heroesScroll; } }
        public GameObject InfoPanelParent { get { return _infoPanelParent; } }
    }
}
