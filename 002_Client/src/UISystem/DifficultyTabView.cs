/*
 * A difficulty tab button that tints its button image with the locked or the available colour.
 * Only SetAvalible also refreshes the active objects and hides LockedIcon; SetLocked changes the
 * colour and nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    public class DifficultyTabView : UIButtonView
    {
        [Header("Common section")]
        public Shared.Meta.DifficultyLevel Difficulty;
        [Header("Avalible section")]
        public Color AvalibleColor;
        [Header("Locked section")]
        public Color LockedColor;
        public Image LockedIcon;


        public void SetLocked()
        {
            button.image.color = LockedColor;
        }

        public void SetAvalible()
        {
            button.image.color = AvalibleColor;
            RefreshActiveObjectsState();
            LockedIcon.gameObject.SetActive(false);
        }
    }
}
