/*
 * A toggle of a view (a switch, a check box): a View on an object with a Toggle. A flip of the
 * Toggle (a touch, or setting IsSelected to a new value) raises Command().Toggled with the new
 * state; the objects listed show only while it is on (_onObjects) or off (_offObjects).
 */
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    [RequireComponent(typeof(Toggle))]
    public class UIToggleView : View, IUIToggleCommandReceiver
    {
        [SerializeField]
        private UIToggleCommand _command = new UIToggleCommand();

        [SerializeField]
        private GameObject[] _onObjects;

        [SerializeField]
        private GameObject[] _offObjects;

        private Toggle _toggle;

        /// <summary>
        /// The Toggle of the object; the view listens to its flips from the first use on.
        /// </summary>
        private Toggle toggle
        {
            get
            {
                if (_toggle == null)
                {
                    _toggle = GetComponent<Toggle>();
                    _toggle.onValueChanged.RemoveListener(OnValueChanged);
                    _toggle.onValueChanged.AddListener(OnValueChanged);
                }
                return _toggle;
            }
        }

        public UIToggleCommand Command()
        {
            _ = toggle;
            return _command;
        }

        public bool IsSelected
        {
            get { return toggle.isOn; }
            set
            {
                toggle.isOn = value;
                UpdateObjects(value);
            }
        }

        public bool Interactable
        {
            get { return toggle.interactable; }
            set { toggle.interactable = value; }
        }

        public override void Show(int priority)
        {
            base.Show(priority);
            Command().Init();
        }

        public override void Hide()
        {
            _command.OnHide();
            base.Hide();
        }

        private void OnValueChanged(bool isOn)
        {
            UpdateObjects(isOn);
            _command.Execute(isOn);
        }

        private void UpdateObjects(bool isOn)
        {
            foreach (GameObject obj in _onObjects ?? new GameObject[0])
                obj.SetActive(isOn);
            foreach (GameObject obj in _offObjects ?? new GameObject[0])
                obj.SetActive(!isOn);
        }
    }
}
