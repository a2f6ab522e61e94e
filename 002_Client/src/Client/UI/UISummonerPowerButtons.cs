using System;
using Shared;
using Client.Battle;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UISystem;

namespace Client.UI
{
    // An older version of the button (its Info a class); GUISummonerPowerButton.cs holds the one built.
#if OLD_SUMMONER_POWER_BUTTON
    [Serializable]
    public class GUISummonerPowerButton : View
    {
        [SerializeField]
        GameObject _selectedFrame;

        [SerializeField]
        Image   _iconImg;

        [SerializeField]
        TMP_Text _cooldownTime;

        [SerializeField]
        UIButtonCommand _command;
        public UIButtonCommand Command { get { return _command; } }

        public SummonerPowerInfo Info { get; private set; }

        public override void Show(int priority)
        {
            base.Show(priority);

            Command.Init();
        }

        public override void Hide()
        {
            base.Hide();
#if !UNITY_EDITOR
            Info = null;
#endif
            if (null != Command)
            {
                Command.OnHide();
            }
        }

        public void UpdateInfo(SummonerPowerInfo info)
        {
            Info = info;

            Sprite iconSpr = info.defaultIcon;
            if (!string.IsNullOrEmpty(info.iconPath))
            {
                iconSpr = ResourceSystem.Instance.LoadAsset<Sprite>(info.iconPath);
                if (iconSpr == null)
                {
                    iconSpr = info.defaultIcon;
                }
            }

            _iconImg.sprite = iconSpr;
        }

        public void ChangeSelectedState(bool isSelected)
        {
            _selectedFrame.SetActive(isSelected);
        }
    }

#endif

    public class GUISummonerPowerGrid : View
    {
        [SerializeField]
        GUISummonerPowerButton[] _buttons;
        public GUISummonerPowerButton[] Buttons { get { return _buttons; } }

        GUISummonerPowerButton _selectedButton = null;

        public Action<SummonerPowerInfo> OnSummonerPowerSelect = (a => { });

        int _powerCount;

        public void Init()
        {
            _powerCount = _buttons.Length;
            for (int i = 0; i < _powerCount; i++)
            {
                _buttons[i].Command.Clicked -= OnButtonClick;
                _buttons[i].Command.Clicked += OnButtonClick;
            }
        }

        public void UpdatePowers(SummonerPowerInfo[] powers)
        {
            _powerCount = powers.Length;

            for (int i = _powerCount; i < _buttons.Length; ++i)
            {
                _buttons[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < _powerCount; i++)
            {
                _buttons[i].gameObject.SetActive(true);
                _buttons[i].UpdateInfo(powers[i]);
            }

            if (powers.Length > 0)
            {
                _selectedButton = _buttons[0];
                OnSummonerPowerSelect(_selectedButton.Info);
                UpdateButtonsState();
            }
        }

        public void SelectPower(short summonerPowerID)
        {
            if (_powerCount > 0)
            {
                if (summonerPowerID == -1)
                {
                    _selectedButton = _buttons[0];
                }
                else
                {
                    for (int i = 0; i < _powerCount; i++)
                    {
                        if (_buttons[i].Info.id == summonerPowerID)
                        {
                            _selectedButton = _buttons[i];
                            break;
                        }
                    }
                }

                OnSummonerPowerSelect(_selectedButton.Info);
                UpdateButtonsState();
            }
        }

        private void OnButtonClick(UISystem.View button)
        {
            _selectedButton = (button as GUISummonerPowerButton);
            OnSummonerPowerSelect(_selectedButton.Info);
            UpdateButtonsState();
        }

        private void UpdateButtonsState()
        {
            for (int i = 0; i < _powerCount; i++)
            {
                _buttons[i].ChangeSelectedState(_buttons[i].Equals(_selectedButton));
            }
        }


    }
}
