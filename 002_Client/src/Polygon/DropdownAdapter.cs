/*
 * A drop-down list of named options: the user's choice is raised as OptionSelectedEvent with the
 * option's name; the options and the shown one set by code raise nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Polygon
{
    public class DropdownAdapter : MonoBehaviour
    {
        [SerializeField]
        Dropdown _dropdown;

        bool _settingByCode;

        public event Action<string> OptionSelectedEvent;

        void Awake()
        {
            _dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(int index)
        {
            if (_settingByCode || OptionSelectedEvent == null || index < 0 || index >= _dropdown.options.Count)
            {
                return;
            }
            OptionSelectedEvent(_dropdown.options[index].text);
        }

        /// <summary>
        /// Replaces the options and shows the selected one (the first when it is not among them).
        /// </summary>
        public void SetOptionsList(List<string> options, string selected)
        {
            _dropdown.options.Clear();
            if (options != null)
            {
                foreach (var option in options)
                {
                    _dropdown.options.Add(new Dropdown.OptionData(option));
                }
            }
            SetOption(selected);
            _dropdown.RefreshShownValue();
        }

        public void SetOption(string option)
        {
            int index = _dropdown.options.FindIndex(o => o.text == option);
            _settingByCode = true;
            _dropdown.value = Math.Max(index, 0);
            _settingByCode = false;
        }

        public void Clear()
        {
            _dropdown.options.Clear();
            _dropdown.RefreshShownValue();
        }
    }
}
