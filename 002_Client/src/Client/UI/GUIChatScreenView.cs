/*
 * The view of the chat screen (GUIChatScreenController): the name of the player's language room
 * and the button choosing another (the language rooms popup), the list of the room's messages with
 * its spinner (the history is loading) and its empty-list notice, the text field and the send
 * button.
 */
using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIChatScreenView : View
    {
        [SerializeField]
        TextMeshProUGUI _lblRoom;
        [SerializeField]
        UIButtonView _btnRooms;
        [SerializeField]
        UIDynamicScrollView _messages;
        [SerializeField]
        GameObject _spinner;
        [SerializeField]
        GameObject _emptyList;
        [SerializeField]
        UIInputFieldView _input;
        [SerializeField]
        UIButtonView _btnSend;

        public TextMeshProUGUI LblRoom { get { return _lblRoom; } }
        public UIButtonView BtnRooms { get { return _btnRooms; } }
        public UIDynamicScrollView Messages { get { return _messages; } }
        public GameObject Spinner { get { return _spinner; } }
        public GameObject EmptyList { get { return _emptyList; } }
        public UIInputFieldView Input { get { return _input; } }
        public UIButtonView BtnSend { get { return _btnSend; } }
    }
}
