/*
 * What a flip of a toggle means: its Toggled handler is given the toggle's new state
 * (UIToggleView raises it). A command is active from the start; OnHide (its view hides) drops the
 * flips that still come until Init (its view shows again).
 */
using System;

namespace UISystem
{
    [Serializable]
    public class UIToggleCommand
    {
        public delegate void OnToggledHandler(bool isSelected);

        private bool _hidden;

        /// <summary>
        /// Starts empty, so raising it needs no null check; a view may replace it outright.
        /// </summary>
        public OnToggledHandler Toggled = v => { };

        public void Init()
        {
            _hidden = false;
        }

        public void OnHide()
        {
            _hidden = true;
        }

        public void Execute(bool isSelected)
        {
            if (!_hidden && Toggled != null)
            {
                Toggled(isSelected);
            }
        }
    }
}
