using System;
using UnityEngine;
using UnityEngine.UI;

namespace Polygon
{
    /// <summary>
    /// The free camera switch: raises SetFreeModeClickedEvent with the new state.
    /// </summary>
    public class CameraModeWidget : MonoBehaviour
    {
        [SerializeField]
        Toggle _freeModeToggle;

        public event Action<bool> SetFreeModeClickedEvent;

        void Awake()
        {
            _freeModeToggle.onValueChanged.AddListener(isOn =>
            {
                if (SetFreeModeClickedEvent != null)
                {
                    SetFreeModeClickedEvent(isOn);
                }
            });
        }
    }
}
