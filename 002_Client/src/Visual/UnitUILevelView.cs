/*
 * Shows a unit's level number and progress fill. The object stays active only while it is set
 * visible and holds a positive level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Visual
{
    public class UnitUILevelView : UISystem.View, ISetVisibility
    {
        [SerializeField]
        private Text _level;

        [SerializeField]
        private Image _levelProgress;

        /// <summary>
        /// Starts at -1 so the badge stays hidden until SetLevel gives a positive level.
        /// </summary>
        private int _currentLevel = -1;

        private bool _isVisible;

        public bool Visible
        {
            get
            {
                return _isVisible;
            }
            set // ISetVisibility
            {
                _isVisible = value;
                UpdateVisibility();
            }
        }

        /// <summary>
        /// A level of zero or less leaves the old text and fill in place but hides the badge.
        /// </summary>
        public void SetLevel(int level, float levelProgress)
        {
            _currentLevel = level;
            if (_currentLevel > 0)
            {
                _level.text = _currentLevel.ToString();
                _levelProgress.fillAmount = levelProgress;
            }
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            bool flag = _isVisible && _currentLevel > 0;
            // Compares first so SetActive is called only when the state actually changes.
            if (base.gameObject.activeSelf != flag)
            {
                base.gameObject.SetActive(flag);
            }
        }
    }
}
