using Client.UI.Fx;
using DG.Tweening;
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
