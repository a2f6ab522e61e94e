/*
 * Visual button states; None comes first, so it is the default.
 */
using Client.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UISystem
{
    public enum ButtonState
    {
        None,
        Selected,
        Unselected,
        Disabled
    }
}
