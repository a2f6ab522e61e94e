/*
 * Room button cell for the language rooms popup: it shows a label, shows or hides a selection
 * marker for the current room, and reports its room Id when its button is clicked.
 */
using System;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class LanguageRoomsPopupButtonView : UIScrollViewCell
    {
        public string Text
        {
            get
            {
                return label.text;
            }
            set
            {
                label.text = value;
            }
        }

        public bool IsCurrentRoom
        {
            set
            {
                // SetActive is called only when the marker's state actually changes.
                if (selection.activeSelf != value)
                {
                    selection.SetActive(value);
                }
            }
        }
     
        [Header("Language Rooms Popup Button View")]
        [SerializeField] TMPro.TextMeshProUGUI label;
        [SerializeField] UIButtonView button;
        [SerializeField] GameObject selection;
        [NonSerialized] public long Id;

        private Action<long> clicked;

        /// <summary>
        /// Stores a single handler. Adding replaces any earlier handler and subscribes to the
        /// button command; removing clears the stored handler whatever handler is passed.
        /// </summary>
        public event Action<long> Clicked
        {
            add
            {
                clicked = value;
                button.Command.Clicked += OnClicked;
            }

            remove
            {
                clicked = null;
                button.Command.Clicked -= OnClicked;
            }
        }

        private void OnClicked(View sender)
        {
            clicked(Id);
        }
    }
}
