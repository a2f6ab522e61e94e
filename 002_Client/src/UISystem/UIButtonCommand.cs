/*
 * What a press of a button means: listeners subscribe to Clicked and are given the view that was
 * pressed (UIButtonView raises it). A command is active from the start; OnHide (its view hides)
 * drops the clicks that still come until Init (its view shows again).
 */
using System;

namespace UISystem
{
    [Serializable]
    public class UIButtonCommand
    {
        private bool _hidden;

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<View> Clicked = v => { };

        public void Init()
        {
            _hidden = false;
        }

        public void OnHide()
        {
            _hidden = true;
        }

        public void Execute(View sender)
        {
            if (!_hidden)
            {
                Clicked(sender);
            }
        }
    }
}
