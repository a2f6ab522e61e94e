/*
 * One team's scoreboard panel, with header labels for name, level, score icon and score, and up to
 * three teammate rows. Rows come from the active scene's GameObjectsPool, are parented under the
 * content object and are tracked in _teammates. SpawnTeammate reuses a row marked empty, or spawns
 * a new one while fewer than three exist. ResetTeammates marks rows empty and hides them but keeps
 * them. RemoveAllTeammates, which Hide also calls, despawns every row and empties the list.
 */
using System.Collections.Generic;
using Client;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;
using UnityEngine.SceneManagement;

namespace UISystem
{
    public class GUIScoreboardTeamView : View
    {
        [SerializeField]
        public TextMeshProUGUI _lblTeam;

        [SerializeField]
        private TextMeshProUGUI _lblTeamLevel;

        [SerializeField]
        private Image _imgTeamScoreIcon;

        [SerializeField]
        private TextMeshProUGUI _lblTeamScore;

        [SerializeField]
        private GameObject _objTeamContent;

        /// <summary>
        /// Serialized, so rows assigned in the inspector are also tracked and count toward the
        /// three-row cap.
        /// </summary>
        [SerializeField]
        private List<UIUserScoreControlView> _teammates = new List<UIUserScoreControlView>();

        private GameObjectsPool _pool;
        
        /// <summary>
        /// The pool is looked up for the active scene on first use and cached after that.
        /// </summary>
        private GameObjectsPool pool
        {
            get 
            {
                if (_pool == null)
                {
                    _pool = NotSingleton<GameObjectsPool>.InstanceForScene(SceneManager.GetActiveScene());
                }
                return _pool; 
            }
        }

        public override void Hide()
        {
            RemoveAllTeammates();
            
            base.Hide();
        }

        public TextMeshProUGUI LblTeamLevel { get { return _lblTeamLevel; } }

        public TextMeshProUGUI LblTeamScore { get { return _lblTeamScore; } }

        public void SetScore(int score)
        {
            _lblTeamScore.text = score.ToString();
        }

        public void SetLevel(int level)
        {
            // The localized string is used as a format pattern with the level as its only
            // argument.
            _lblTeamLevel.text = StringUtil.SafeFormat(ScriptLocalization.Get("battle/scoreboard/level_format"), level);
        }

        public void SetTeammatesDeadColor(Color deathColor)
        {
            for (int i = 0, count = _teammates.Count; i < count; i++)
            {
                _teammates[i].DeadColor = deathColor;
            }
        }

        public void SetHeaderColor(Color teamColor, Color teamLevelColor, Color teamScoreIconColor, Color teamScoreColor)
        {
            _lblTeam.color = teamColor;
            _lblTeamLevel.color = teamLevelColor;
            _imgTeamScoreIcon.color = teamScoreIconColor;
            _lblTeamScore.color = teamScoreColor;
        }

        public void ResetTeammates()
        {
            for (int i = 0, count = _teammates.Count; i < count; i++)
            {
                // Rows stay in the list marked empty, so SpawnTeammate hands them out again before
                // spawning new ones.
                _teammates[i].IsEmpty = true;
                _teammates[i].gameObject.SetActive(false);
            }
        }

        public void RemoveAllTeammates()
        {
            for (int i = 0, count = _teammates.Count; i < count; i++)
            {
                // Each row is hidden before it goes back to the pool, and the list is cleared
                // afterwards so later spawns start from nothing.
                _teammates[i].Hide();
                GameObjectsPool.SafeDespawn(_teammates[i].gameObject);
            }

            _teammates.Clear();
        }

        public UIUserScoreControlView SpawnTeammate()
        {
            UIUserScoreControlView freeTeammate = null;
            for (int i = 0, count = _teammates.Count; i < count; i++)
            {
                if (_teammates[i].IsEmpty)
                {
                    freeTeammate = _teammates[i];
                    break;
                }
            }

            // Three rows already in use and none empty means no spawn, and the method returns
            // null.
            if (freeTeammate == null && _teammates.Count < 3)
            {
                freeTeammate = pool.SpawnAndReturnComponent<UIUserScoreControlView>("Assets/_DATA/GUI/windows/4_4_ingamestats_screen/ScoreHeroSlot.prefab");
                freeTeammate.transform.SetParent(_objTeamContent.transform);
                // The local transform is reset to the content origin at unit scale; the later
                // rotation overrides identity, leaving a 2.5 degree tilt around z.
                freeTeammate.transform.localPosition = Vector3.zero;
                freeTeammate.transform.localRotation = Quaternion.identity;
                freeTeammate.transform.localScale = Vector3.one;
                freeTeammate.transform.localRotation = Quaternion.Euler(0, 0, 2.5f);
                _teammates.Add(freeTeammate);
            }

            if (freeTeammate != null)
            {
                // Marking the row in use makes later calls skip it until ResetTeammates marks it
                // empty again.
                freeTeammate.IsEmpty = false;
                freeTeammate.gameObject.SetActive(true);
            }

            return freeTeammate;
        }
    }
}
