/*
 * Alert dialog contracts: button types with fixed values 0 to 2, and a view that sets its title,
 * title position and highlight color, configures buttons and toggles their interaction by type,
 * shows or hides the button slot, and resets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    /// <summary>
    /// Отладочный список, значения должны соответствовать листу Dialod_list.csv
    /// </summary>
    public enum AlertButtonType
    {
        Accept = 0,
        Cancel = 1,
        Discard = 2
    }

    public interface IAlertView
    {
        bool ShowButtonSlot { get;set;}

        void SetupTitle(string title);

        void ChangeTitlePosition(bool compact);
        void SetTitleHighlightColor(Color c);

        void SetupButton(AlertButtonType type, string title, Action callback);
        void SwitchButtonInteraction(AlertButtonType type, bool isInteractive);

        void Reset();
    }
}
