/*
 * The view of the missions screen (GUIMissionsScreenController): the difficulty tabs (each a
 * DifficultyTabView below _difficultyTabs), the scroll of the chosen difficulty's acts (ChapterView
 * cells, type key "chapter") and the scroll of the chosen act's missions (MissionView cells, type
 * key "slot"), with the act's name and stars above them.
 */
using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIMissionsScreenView : View
    {
        [SerializeField]
        Transform _difficultyTabs;
        [SerializeField]
        UIDynamicScrollView _chaptersScroll;
        [SerializeField]
        UIDynamicScrollView _missionsScroll;
        [SerializeField]
        TextMeshProUGUI _lblChapterName;
        [SerializeField]
        TextMeshProUGUI _lblChapterStars;

        public DifficultyTabView[] DifficultyTabs
        {
            get { return _difficultyTabs.GetComponentsInChildren<DifficultyTabView>(true); }
        }

        public UIDynamicScrollView ChaptersScroll { get { return _chaptersScroll; } }
        public UIDynamicScrollView MissionsScroll { get { return _missionsScroll; } }

        public void SetChapterInfo(string name, string stars)
        {
            _lblChapterName.text = name;
            _lblChapterStars.text = stars;
        }
    }
}
