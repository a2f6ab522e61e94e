/*
 * The mission info screen (MainMenuMissionInfoScreen's window): shows one mission
 * (SelectMission: its UserMissionInfoData) and the player's part of it again when that changes
 * (UpdateMission), and hands its buttons on: fight, automatic completion (its price in mission
 * tokens beside the tokens held), the previous and next missions of the chapter (each only while
 * there is one that can be stepped to) and, in a developers' build, complete with three stars.
 * The title goes to the main menu's frame (OnTitleChanged). While an answer to a request is
 * awaited the buttons that send one are off (SetNetworkButtonsActive).
 */
using System;
using System.Linq;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class GUIMissoinInfoScreenController : BaseWindowController
    {
        public event Action<string> OnTitleChanged = title => { };
        public event Action OnButtonFightClicked = () => { };
        public event Action OnButtonAutoFightClicked = () => { };
        public event Action OnButtonPrevMissionClicked = () => { };
        public event Action OnButtonNextMissionClicked = () => { };
        public event Action<int> OnButtonCheatCompleteClicked = stars => { };

        private readonly IInventoryDescriptionsProvider _inventory;
        private UserMissionInfoData _data;
        private bool _networkButtonsActive = true;

        public GUIMissoinInfoScreenController(IInventoryDescriptionsProvider inventory)
            : base(null, UISystem.Constants.WindowType.GUI_mission_info_screen)
        {
            _inventory = inventory;
        }

        private GUIMissionInfoScreenView LocalView
        {
            get { return View as GUIMissionInfoScreenView; }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.BtnFight.Command.Clicked += HandleFightClick;
            LocalView.BtnAutoFight.Command.Clicked += HandleAutoFightClick;
            LocalView.BtnPrevMission.Command.Clicked += HandlePrevClick;
            LocalView.BtnNextMission.Command.Clicked += HandleNextClick;
            LocalView.BtnCheatComplete.Command.Clicked += HandleCheatCompleteClick;
            LocalView.BtnCheatComplete.gameObject.SetActive(Client.Core.Director.Instance.GameConfig.developersBuild.Data);
        }

        public override void OnWindowWillHide()
        {
            LocalView.BtnFight.Command.Clicked -= HandleFightClick;
            LocalView.BtnAutoFight.Command.Clicked -= HandleAutoFightClick;
            LocalView.BtnPrevMission.Command.Clicked -= HandlePrevClick;
            LocalView.BtnNextMission.Command.Clicked -= HandleNextClick;
            LocalView.BtnCheatComplete.Command.Clicked -= HandleCheatCompleteClick;
            base.OnWindowWillHide();
        }

        public void SelectMission(UserMissionInfoData data)
        {
            _data = data;
            Sprite background = ResourceSystem.Instance.LoadAsset<Sprite>(data.missionBackgroundPath);
            LocalView.ImgBackground.sprite = background;
            LocalView.LblName.text = data.name;
            LocalView.LblDescription.text = data.description;
            LocalView.LblObjectives.text = string.Join("\n", (data.titlesObjectives ?? new string[0]).Select(o => I2.Loc.ScriptLocalization.Get(o)).ToArray());
            LocalView.LblRequiredPower.text = data.requiredHeroesPower.ToString();
            LocalView.LblLoot.text = data.lootData != null
                ? StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("missions_screen/loot_pattern"), data.lootData.SoftCurrency, data.lootData.Experience)
                : string.Empty;
            LocalView.LblAutocompletePrice.text = data.autocompletePrice.ToString();
            OnTitleChanged(data.title);
            UpdateUserPart();
        }

        /// <summary>
        /// The player's record of the mission shown (null: never played), the mission tokens held
        /// and whether the next mission can be stepped to.
        /// </summary>
        public void UpdateMission(MissionData mission, int tokens, bool isNextMissionEnabled)
        {
            if (_data == null)
                return;
            _data.UpdateByUserData(mission, tokens);
            _data.isNextMissionEnabled = isNextMissionEnabled;
            UpdateUserPart();
        }

        public void SetNetworkButtonsActive(bool active)
        {
            _networkButtonsActive = active;
            if (IsActive() || View != null)
            {
                // Whether the tokens held pay for it the server decides (a refusal is told in an alert).
                LocalView.BtnAutoFight.Enable = active;
                LocalView.BtnCheatComplete.Enable = active;
            }
        }

        private void UpdateUserPart()
        {
            UIStatefullImageView[] stars = LocalView.Stars;
            for (int i = 0; i < stars.Length; i++)
                stars[i].SetState(i < _data.stars ? 1 : 0);
            LocalView.LblStatus.text = _data.isCompleted
                ? StringUtil.SafeFormat(I2.Loc.ScriptLocalization.Get("missions_screen/completed_pattern"), _data.stars)
                : I2.Loc.ScriptLocalization.Get("missions_screen/not_completed");
            LocalView.LblTokens.text = _data.userTokens.ToString();
            LocalView.BtnPrevMission.gameObject.SetActive(_data.isPrevMissionEnabled);
            LocalView.BtnNextMission.gameObject.SetActive(_data.isNextMissionEnabled);
            SetNetworkButtonsActive(_networkButtonsActive);
        }

        private void HandleFightClick(View sender)
        {
            OnButtonFightClicked();
        }

        private void HandleAutoFightClick(View sender)
        {
            OnButtonAutoFightClicked();
        }

        private void HandlePrevClick(View sender)
        {
            OnButtonPrevMissionClicked();
        }

        private void HandleNextClick(View sender)
        {
            OnButtonNextMissionClicked();
        }

        private void HandleCheatCompleteClick(View sender)
        {
            OnButtonCheatCompleteClicked(3);
        }
    }
}
