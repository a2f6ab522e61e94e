/*
 * The view of the player profile screen (GUIPlayerProfileScreenController): its rates section.
 */
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIPlayerProfileScreenView : View
    {
        [SerializeField]
        GUIPlayerProfileRatesSectionView _ratesSection;

        public GUIPlayerProfileRatesSectionView RatesSection { get { return _ratesSection; } }
    }
}
