/*
 * Basic progress bar: settable float progress, toggling of the progress visual, progress and
 * status titles, and Reset.
 */
using System;

namespace UISystem
{
    public interface IProgressBar
    {
        float Progress { get; set; }
        void SwitchProgressVisual(bool shouldShow);
        void SetProgressTitle(string title);
        void SetStatusTitle(string title);
        void Reset();
    }
}
