/*
 * Unity view exposing a serialized control panel; Init passes this view to that panel.
 */
using Client.Control;
using UISystem;
using UnityEngine;


public class JoystickView : View
{
    [SerializeField]
    private IngameControlPanel _controlPanel;
    
    public IngameControlPanel ControlPanel { get { return _controlPanel; } }

    public void Init()
    {
        _controlPanel.Init(this);
    }
}
