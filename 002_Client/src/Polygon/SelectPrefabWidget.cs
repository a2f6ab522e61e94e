using System;
using System.Collections.Generic;
using MobaUI;
using UnityEngine;
using UnityEngine.UI;

namespace Polygon
{
    /// <summary>
    /// Picker that builds one toggle per hero name from a prototype toggle and reports the chosen
    /// one by its GameObject name.
    /// </summary>
    public class SelectPrefabWidget : MonoBehaviour
    {

        [SerializeField]
        ToggleGroup _toggleGroup;

        [SerializeField]
        TextableItem _prototypeToggle;

        [SerializeField]
        Button _buttonOk;

        [SerializeField]
        Button _buttonCancel;

        public event Action<String> OnHeroSelected;
        public event Action OnCancelClicked;

        /// <summary>
        /// Each call adds another pair of OK and Cancel listeners and another set of toggles.
        /// </summary>
        public void Init(List<string> heroesNames)
        {
            _buttonOk.onClick.AddListener(OnButtonOkClicked);
            _buttonCancel.onClick.AddListener(OnButtonCancelClicked);

            for (int i = 0; i < heroesNames.Count; i++)
            {
                GameObject instantiate = Instantiate(_prototypeToggle.gameObject);
                // The object name carries the hero name that OK reports back.
                instantiate.name = heroesNames[i];
                instantiate.GetComponent<TextableItem>().Init(heroesNames[i]);
                instantiate.transform.SetParent(_prototypeToggle.transform.parent);
                instantiate.transform.localScale = Vector3.one;
            }

            // The prototype is hidden after cloning so that it is never offered as a choice.
            _prototypeToggle.gameObject.SetActive(false);
        }

        void OnButtonCancelClicked()
        {
            if (OnCancelClicked != null)
            {
                OnCancelClicked();
            }
        }

        /// <summary>
        /// With several toggles on, the last one found wins. With none on, nothing is raised.
        /// </summary>
        void OnButtonOkClicked()
        {
            Toggle selectedToggle = null;

            foreach (Toggle item in _toggleGroup.ActiveToggles())
            {
                if (item.isOn)
                {
                    selectedToggle = item;
                }
            }
            if (selectedToggle != null)
            {
                if (OnHeroSelected != null)
                {
                    OnHeroSelected(selectedToggle.name);
                }
            }
        }
    }
}
