using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Polygon
{
    /// <summary>
    /// Dropdown of spawned models keyed by spawn point index. Each option object is shared by
    /// reference between the dictionary and the dropdown options.
    /// </summary>
    public class SelectModelWidget : MonoBehaviour
    {
        [SerializeField]
        Dropdown _characterDropdown;
        Dictionary<int, Dropdown.OptionData> _createdModels = new Dictionary<int, Dropdown.OptionData>();

        public event Action<int> ModelSelectAccepted;

        void Awake()
        {
            _characterDropdown.options.Clear();
            _characterDropdown.onValueChanged.AddListener(OnSelectHero);
        }

        /// <summary>
        /// Matches by option reference, not by text, so two models with the same name stay apart.
        /// </summary>
        void OnSelectHero(int dropDownOptionIndex)
        {
            foreach (var createdHero in _createdModels)
            {
                if (createdHero.Value == _characterDropdown.options[dropDownOptionIndex])
                {
                    if (ModelSelectAccepted != null)
                    {
                        ModelSelectAccepted(createdHero.Key);
                    }
                }
            }
        }

        /// <summary>
        /// An unknown index is ignored. The caption is set by hand because the caption text is not
        /// updated here through the dropdown.
        /// </summary>
        public void SelectModel(int spawnPointIndex)
        {
            if (!_createdModels.ContainsKey(spawnPointIndex))
            {
                return;
            }
            _characterDropdown.value = _characterDropdown.options.IndexOf(_createdModels[spawnPointIndex]);
            _characterDropdown.captionText.text = _createdModels[spawnPointIndex].text;
        }

        /// <summary>
        /// A second add on the same spawn point renames the existing option instead of adding a
        /// duplicate.
        /// </summary>
        public void AddModelName(int spawnPointNumber, string heroName)
        {
            if (!_createdModels.ContainsKey(spawnPointNumber))
            {
                _createdModels[spawnPointNumber] = new Dropdown.OptionData(heroName);
                _characterDropdown.options.Add(_createdModels[spawnPointNumber]);
            }
            else
            {
                _createdModels[spawnPointNumber].text = heroName;
            }
        }

        /// <summary>
        /// An unknown index is ignored. The caption is blanked only when the removed option is the
        /// one shown.
        /// </summary>
        public void RemoveExistingHeroName(int spawnPointNumber)
        {
            if (!_createdModels.ContainsKey(spawnPointNumber))
            {
                return;
            }

            if(_characterDropdown.value < _characterDropdown.options.Count &&
               _characterDropdown.options[_characterDropdown.value] == _createdModels[spawnPointNumber])
            {
                _characterDropdown.captionText.text = string.Empty;
            }

            _characterDropdown.options.Remove(_createdModels[spawnPointNumber]);
            _createdModels.Remove(spawnPointNumber);
        }

        /// <summary>
        /// Clears both collections together so the shared option references stay paired.
        /// </summary>
        public void Clear()
        {
            _createdModels.Clear();
            _characterDropdown.options.Clear();
            _characterDropdown.captionText.text = string.Empty;
        }
    }
}
