/*
 * Status icon choices; None comes first, so it is the default.
 */
using UnityEngine;

namespace UISystem
{
    public enum IconType
    {
        None,
        Confirmed,
        Failed,
        Warning
    }
}
