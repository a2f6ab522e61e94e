/*
 * The hero roster screen (ScreenType.HeroRoster: the main menu's Heroes tab): the heroes the
 * player owns, as the meta server pushes them (PlayerDataLegacy.Heroes), one LobbyCell each in a
 * LobbyHeroScrollView, named from the heroes' descriptions. A tap on a hero opens its description
 * panel (GUIHeroInfoHeroDescriptionController) in the screen; the panel's hide button closes it.
 */
using System.Collections.Generic;
using I2.Loc;
using Shared.CommonData;
using Shared.Protocol.PlayerContext;
using Shared.Utils;
using UISystem;

namespace Client.UI
{
    /// <summary>
    /// Lists the owned heroes, redrawing whenever the bound Heroes value changes while shown, and
    /// opens one reusable description panel per tap.
    /// </summary>
    public class GUIHeroRosterScreenController : HeroScrollWindowController
    {
        /// <summary>
        /// Blob loaded through ResourceSystem on every LobbyInfos call and every tap.
        /// </summary>
        private const string HERO_DESCRIPTIONS = "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/HeroDescriptions.bytes";

        /// <summary>
        /// Subscribed only between show and hide, so changes while hidden leave the view alone.
        /// </summary>
        private readonly IReadOnlyBindType<Heroes> _heroes;
        /// <summary>
        /// Created on the first tap with a known description, then reused for later taps.
        /// </summary>
        private GUIHeroInfoHeroDescriptionController _descriptionPanel;

        public GUIHeroRosterScreenController(IReadOnlyBindType<Heroes> heroes)
            : base(UISystem.Constants.WindowType.HeroRosterScreen)
        {
            _heroes = heroes;
        }

        private GUIHeroRosterScreenView LocalView
        {
            get { return View as GUIHeroRosterScreenView; }
        }

        /// <summary>
        /// The scroll is set up and its tap handler set before OnHeroesChanged, because that call
        /// redraws the scroll; calling it directly shows the current heroes without waiting for a
        /// change.
        /// </summary>
        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.HeroesScroll.Setup(this, this, this);
            LocalView.HeroesScroll.HeroTapped = ShowDescription;
            _heroes.TypedValueChanged += OnHeroesChanged;
            OnHeroesChanged(_heroes.Get());
        }

        public override void OnWindowWillHide()
        {
            _heroes.TypedValueChanged -= OnHeroesChanged;
            base.OnWindowWillHide();
        }

        /// <summary>
        /// Replaces the whole list rather than merging, so removed heroes drop out.
        /// </summary>
        private void OnHeroesChanged(Heroes heroes)
        {
            _items.Clear();
            _items.AddRange(LobbyInfos(heroes));
            LocalView.HeroesScroll.Show(LocalView.HeroesScroll.GetPriority());
        }

        /// <summary>
        /// The heroes as hero scroll cells show them: named from their descriptions, else by id.
        /// </summary>
        public static List<HeroLobbyInfo> LobbyInfos(Heroes heroes)
        {
            // Static so the before-battle window can build the same cells.
            Descriptions descriptions = ResourceSystem.Instance.LoadUnitsDescriptions(HERO_DESCRIPTIONS);
            var infos = new List<HeroLobbyInfo>();
            foreach (Hero hero in heroes.Items)
            {
                UnitDescription description = descriptions.GetUnitDescription(hero.Id);
                // Without a description the name falls back to the id as text, e.g. hero 12 shows
                // "12".
                string name = description != null ? ScriptLocalization.Get(LocalicationKeyGenerationMethods.GenerateUnitDescNameKey(description.ClassType, description.Name)) : hero.Id.ToString();
                infos.Add(new HeroLobbyInfo { HeroID = hero.Id, Name = name });
            }
            return infos;
        }

        private void ShowDescription(HeroLobbyInfo hero)
        {
            UnitDescription description = ResourceSystem.Instance.LoadUnitsDescriptions(HERO_DESCRIPTIONS).GetUnitDescription(hero.HeroID);
            // No description: logged and the panel is left as it was.
            if (description == null)
            {
                Log.w("Hero roster: no description of hero {0}", hero.HeroID);
                return;
            }
            if (_descriptionPanel == null)
            {
                _descriptionPanel = new GUIHeroInfoHeroDescriptionController(LocalView.InfoPanelParent);
                // The panel's hide button hides it through the pool; registering makes it a child
                // of this screen.
                _descriptionPanel.OnPanelHide = () => WindowsPool.Instance.HideWindow(_descriptionPanel);
                RegisterChildController(_descriptionPanel);
            }
            // A panel already showing is hidden first, so it is shown again with the new hero's
            // text.
            if (_descriptionPanel.IsActive())
                WindowsPool.Instance.HideWindow(_descriptionPanel);
            _descriptionPanel.SetupHeroInfo(ScriptLocalization.Get(LocalicationKeyGenerationMethods.GenerateUnitDescDescriptionKey(description.ClassType, description.Name)));
            WindowsPool.Instance.ShowWindow(_descriptionPanel, UISystem.Constants.WindowsLayer.Normal);
        }
    }
}
