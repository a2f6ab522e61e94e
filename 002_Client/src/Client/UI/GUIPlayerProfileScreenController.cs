/*
 * The player profile window (MainMenuPlayerProfileScreen): the rates section
 * (GUIPlayerProfileRatesSectionView) of the player shown, from the profile provider's Stats section.
 * The spinner shows until the provider answers; a player whose rates are not to be had (the meta
 * server refused) shows "--" in every counter.
 */
using UISystem;

namespace Client.UI
{
    public class GUIPlayerProfileScreenController : BaseWindowController, IPlayerProfileSectionDelegate
    {
        /// <summary>
        /// Every counter is -1 and the diagram is empty; this is shown when the provider's answer
        /// is null or is not rates info, as after a refused request.
        /// </summary>
        private static readonly PlayerProfileRatesSectionInfo Unknown = new PlayerProfileRatesSectionInfo
        {
            totalKillsCount = -1, totalDeathCount = -1, totalAssistsCount = -1, archonsKillsCount = -1,
            queenKillsCount = -1, winMVPCount = -1, loseMVPCount = -1, doubleKillsCount = -1,
            tripleKillsCount = -1, maxKillsCount = -1, maxKillingSpree = -1, winStreak = -1,
            towersCount = -1, diagrammaValues = new float[0]
        };

        private readonly IProfileInfoProvider _provider;
        /// <summary>
        /// Stays -1 until ShowPlayer sets it; GetSectionInfo asks for whatever id this holds at the
        /// time of the call.
        /// </summary>
        private long _playerId = -1;

        public GUIPlayerProfileScreenController(IProfileInfoProvider provider)
            : base(null, UISystem.Constants.WindowType.PlayerProfileScreen)
        {
            _provider = provider;
        }

        private GUIPlayerProfileScreenView LocalView
        {
            get { return View as GUIPlayerProfileScreenView; }
        }

        public void ShowPlayer(long playerId)
        {
            _playerId = playerId;
            // The spinner stays on until ShowRates turns it off, which happens only for an answer
            // that passes the check below.
            LocalView.RatesSection.SwitchLoagingSpinner(true);
            // GetSectionInfo reads _playerId, so the assignment above must come first.
            GetSectionInfo(PlayerProfileSectionType.Stats, info =>
            {
                // Drops a late answer: after ShowPlayer(5) then ShowPlayer(7), the answer for 5
                // finds _playerId at 7 and is ignored. An answer that arrives after the window is
                // no longer active is ignored too.
                if (IsActive() && playerId == _playerId)
                    ShowRates(info as PlayerProfileRatesSectionInfo ?? Unknown);
            });
        }

        private void ShowRates(PlayerProfileRatesSectionInfo rates)
        {
            GUIPlayerProfileRatesSectionView view = LocalView.RatesSection;
            // Turned off before the counters are filled, both for real rates and for Unknown.
            view.SwitchLoagingSpinner(false);
            view.SetKDA(rates.totalKillsCount, rates.totalDeathCount, rates.totalAssistsCount);
            view.SetArchontKill(rates.archonsKillsCount);
            view.SetQueenKill(rates.queenKillsCount);
            view.SetWinLoseMVP(rates.winMVPCount, rates.loseMVPCount);
            view.SetDoubleKills(rates.doubleKillsCount);
            view.SetTripleKills(rates.tripleKillsCount);
            view.SetMaxKills(rates.maxKillsCount);
            view.SetMaxKillingSpree(rates.maxKillingSpree);
            view.SetWinStreak(rates.winStreak);
            view.SetTowersCount(rates.towersCount);
            view.SetupDiagrammaValues(rates.diagrammaValues);
        }

        /// <summary>
        /// Asks for the current _playerId, not an id from the caller, and hands the callback
        /// straight to the provider.
        /// </summary>
        public void GetSectionInfo(PlayerProfileSectionType type, System.Action<PlayerProfileSectionInfo> callback)
        {
            _provider.GetSectionInfo(_playerId, type, callback);
        }
    }
}
