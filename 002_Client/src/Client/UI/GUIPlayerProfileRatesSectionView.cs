/*
 * Shows a player's profile statistics: a spinner that stands in for the content while loading, a
 * set of stat labels, and a diagram. Callers push each stat through its own setter, and any
 * negative count is shown as "--", so a negative value works as a marker for a missing stat. The
 * diagram is drawn when the view is shown and again whenever new values arrive, and it is reset
 * when the view hides.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UISystem;

namespace Client.UI
{
    public class GUIPlayerProfileRatesSectionView : View
    {
        [Header("Main")]
        [SerializeField]
        private GameObject _mainContent;
        [SerializeField]
        private GameObject _spinner;
        [Header("Stats")]
        [SerializeField]
        private TextMeshProUGUI _lblKillCount;
        [SerializeField]
        private TextMeshProUGUI _lblDeathCount;
        [SerializeField]
        private TextMeshProUGUI _lblAssistCount;
        [SerializeField]
        private TextMeshProUGUI _lblArchontKills;
        [SerializeField]
        private TextMeshProUGUI _lblQueenKills;
        [SerializeField]
        private TextMeshProUGUI _lblWinLoseMVP;
        [SerializeField]
        private TextMeshProUGUI _lblDoubleKills;
        [SerializeField]
        private TextMeshProUGUI _lblTripleKills;
        [SerializeField]
        private TextMeshProUGUI _lblMaxKills;
        [SerializeField]
        private TextMeshProUGUI _lblMaxKillingSpree;
        [SerializeField]
        private TextMeshProUGUI _lblWinStreak;
        [SerializeField]
        private TextMeshProUGUI _lblTowersCount;
        [Header("Diagramma")]
        [SerializeField]
        private GUIPlayerProfileDiagramma _diagramma;

        /// <summary>
        /// The base show runs first, then the diagram is drawn, so it is redrawn from its current
        /// vertices every time the view appears.
        /// </summary>
        public override void Show(int priority)
        {
            base.Show(priority);
            _diagramma.DrawDiagramma();
        }

        /// <summary>
        /// The diagram is reset before the base hide runs, and it is drawn again on the next Show.
        /// </summary>
        public override void Hide()
        {
            _diagramma.Reset();
            base.Hide();
        }


        /// <summary>
        /// The spinner and the main content are never active together: true shows only the spinner,
        /// and false shows only the stats.
        /// </summary>
        public void SwitchLoagingSpinner(bool showSpinner)
        {
            _spinner.SetActive(showSpinner);
            _mainContent.SetActive(!showSpinner);
        }

        /// <summary>
        /// Each count is checked on its own, so (5, -1, 2) gives "5", "--" and "2".
        /// </summary>
        public void SetKDA(int killCount, int deathCount, int assistCount)
        {
            _lblKillCount.text = killCount < 0 ? "--" : killCount.ToString();
            _lblDeathCount.text = deathCount < 0 ? "--" : deathCount.ToString();
            _lblAssistCount.text = assistCount < 0 ? "--" : assistCount.ToString();
        }

        public void SetArchontKill(int value)
        {
            _lblArchontKills.text = value < 0 ? "--" : value.ToString();
        }

        public void SetQueenKill(int value)
        {
            _lblQueenKills.text = value < 0 ? "--" : value.ToString();
        }

        /// <summary>
        /// Both counts share one label, so if either is negative the whole label is "--/--". For
        /// example, (12, 7) gives "12/7", but (12, -1) gives "--/--".
        /// </summary>
        public void SetWinLoseMVP(int winCount, int loseCount)
        {
            if (winCount < 0 || loseCount < 0) {
                _lblWinLoseMVP.text = "--/--";
            }
            else {
                _lblWinLoseMVP.text = string.Format("{0}/{1}", winCount, loseCount);
            }
        }

        public void SetDoubleKills(int value)
        {
            _lblDoubleKills.text = value < 0 ? "--" : value.ToString();
        }

        public void SetTripleKills(int value)
        {
            _lblTripleKills.text = value < 0 ? "--" : value.ToString();
        }

        public void SetMaxKills(int value)
        {
            _lblMaxKills.text = value < 0 ? "--" : value.ToString();
        }

        public void SetMaxKillingSpree(int value)
        {
            _lblMaxKillingSpree.text = value < 0 ? "--" : value.ToString();
        }

        public void SetWinStreak(int value)
        {
            _lblWinStreak.text = value < 0 ? "--" : value.ToString();
        }

        public void SetTowersCount(int value)
        {
            _lblTowersCount.text = value < 0 ? "--" : value.ToString();
        }

        /// <summary>
        /// The vertices are replaced and the diagram is redrawn at once, so new values take effect
        /// even while the view is already showing.
        /// </summary>
        public void SetupDiagrammaValues(float[] values) {
            _diagramma.SetupVertices(values);
            _diagramma.DrawDiagramma();
        }
    }
}
