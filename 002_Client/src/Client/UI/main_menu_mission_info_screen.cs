/*
 * Two modal main menu screens for the PvE campaign. MainMenuMissionsScreen lists acts and missions
 * and answers its GUI controller's questions about locks, stars and rewards from the player's
 * PveMissions and PveActs data; it also claims act rewards over the network. Clicking a mission
 * opens MainMenuMissionInfoScreen through a MissionInfoContext. The info screen builds a
 * UserMissionInfoData for one mission, steps to neighbouring missions in the same chapter, and
 * starts a battle or sends a completion request. Both screens subscribe to controller callbacks in
 * Show and to player data in Activate, undo these in Hide and Deactivate, and keep at most one
 * network request pending.
 */
using System;
using Client.Core;
using Client.CoreLoop;
using Client.Network;
using Meta.Client.Network;
using MetaGame;
using Shared.CommonData;
using Shared.Meta;
using Shared.Battle;
using Shared.Protocol;
using UISystem;

namespace Client.UI
{
    /// <summary>
    ///     Экран отображения информации об одной миссии
    /// </summary>
    public class MainMenuMissionInfoScreen : MainMenuBaseScreen, INetworkResponseListener
    {
        #region const

        /// <summary>
        /// A player who owns fewer heroes than this gets a warning popup instead of a battle on
        /// pressing fight.
        /// </summary>
        private const int MIN_OWNED_HEROES_FOR_START_MISSION = 3;

        #endregion

        #region members

        private GUIMissoinInfoScreenController _screenController;
        /// <summary>
        /// The mission now on display, set by SetMissionUid and read by every handler, so the
        /// handlers expect SetupParameters to have received a MissionInfoContext.
        /// </summary>
        private IMissionInfo _missionInfo;
        /// <summary>
        /// Uids of the neighbouring missions in the current chapter, or null at the chapter's
        /// finish or start mission; both are reset on each SetMissionUid.
        /// </summary>
        private string _nextMissionUid;
        private string _prevMissionUid;
        /// <summary>
        /// The request from SendCompletePveMission that still awaits its answer; while it is
        /// non-null a second send is refused, and Hide clears it so a late answer is ignored.
        /// </summary>
        private ClientMessage _processingMessage;

        #endregion

        #region constructor

        public MainMenuMissionInfoScreen(IScreenHolder screenHolder, IContextHolder contextHolder)
            : base(screenHolder, contextHolder)
        {
            _type = ScreenType.MissionInfo;
            _isModal = true;
        }

        #endregion        

        #region overrides

        protected override BaseWindowController screenController
        {
            get { return _screenController; }
        }

        /// <summary>
        /// First stage of initialization - before initialization of other screens
        /// </summary>
        public override void Init()
        {
            base.Init();

            _screenController = new GUIMissoinInfoScreenController(_contextHolder.InventoryDescriptionsProvider);
        }

        /// <summary>
        /// Subscribes with +=, so each Show must be paired with a Hide, or every handler runs once
        /// per extra subscription. The controller comes from Init, so Init must run before Show.
        /// </summary>
        public override void Show()
        {
            _screenController.OnTitleChanged += HandleTitleChanged;
            _screenController.OnButtonFightClicked += HandleBtnFightClick;
            _screenController.OnButtonAutoFightClicked += HandleBtnAutoFightClick;
            _screenController.OnButtonPrevMissionClicked += HandleBtnPrevMissionClick;
            _screenController.OnButtonNextMissionClicked += HandleBtnNextMissionClick;

            // The cheat-complete handler is added only in developer builds; Hide checks the same
            // flag, so adding and removing stay paired.
            if (Client.Core.Director.Instance.GameConfig.developersBuild.Data)
            {
                _screenController.OnButtonCheatCompleteClicked += HandleBtnCompleteClick;
            }

           

            base.Show();
            // Buttons that send requests start enabled; SendCompletePveMission disables them until
            // its answer has been handled.
            _screenController.SetNetworkButtonsActive(true);
        }

        public override void Hide()
        {
            _screenController.OnTitleChanged -= HandleTitleChanged;
            _screenController.OnButtonFightClicked -= HandleBtnFightClick;
            _screenController.OnButtonAutoFightClicked -= HandleBtnAutoFightClick;
            _screenController.OnButtonPrevMissionClicked -= HandleBtnPrevMissionClick;
            _screenController.OnButtonNextMissionClicked -= HandleBtnNextMissionClick;          
            
            if (Client.Core.Director.Instance.GameConfig.developersBuild.Data)
            {
                _screenController.OnButtonCheatCompleteClicked -= HandleBtnCompleteClick;
            }

            base.Hide();
            // Once the controller is dropped, Init must run again before the next Show. Clearing
            // _processingMessage makes a pending answer's callback skip the button reset.
            _screenController = null;
            _processingMessage = null;                       
        }

        public override void Activate()
        {
            base.Activate ();

	        _contextHolder.ControlFrame.SwitchBackground(true);
            _contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
            _contextHolder.ControlFrame.SwitchLeftPanel(false);
            _contextHolder.ControlFrame.SwitchReturnButton(true);
            _contextHolder.ControlFrame.SwitchToBackButton();

            // Refreshes the shown mission when mission progress or inventory changes while the
            // screen is active; Deactivate detaches the same handlers.
            _contextHolder.PlayerData.PveMissions.Bind(OnPveMissionsDataChanged, false);
            _contextHolder.PlayerData.InventoryData.Bind(OnInventoryDataChanged, false);
        }

        public override void Deactivate()
        {
            _contextHolder.PlayerData.PveMissions.Detach(OnPveMissionsDataChanged);
            _contextHolder.PlayerData.InventoryData.Detach(OnInventoryDataChanged);

            base.Deactivate();
        }

        public override void SetupParameters(MainMenuScreenContext context)
        {
            base.SetupParameters(context);
            // Other context types are accepted and leave the mission already on display in place.
            var missionInfoContaxt = context as MissionInfoContext;
            if (missionInfoContaxt != null)
            {
                SetMissionUid(missionInfoContaxt.missionUid);
            }
        }

        /// <summary>
        /// Rebuilds the whole view model for one mission and hands it to the controller; the prev
        /// and next buttons call it as well.
        /// </summary>
        private void SetMissionUid(string missionUid)
        {
            _nextMissionUid = null;
            _prevMissionUid = null;
            var data = new UserMissionInfoData();
            _missionInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetMission(missionUid);

            data.title = GetHeaderName(_missionInfo);
            data.name = I2.Loc.ScriptLocalization.Get(_missionInfo.DisplayName);
	        data.description = I2.Loc.ScriptLocalization.Get(_missionInfo.DisplayDescription, true, (int)Constants.MISSION_CART_CHARACTERS_COUNT);
	        data.requiredHeroesPower = _missionInfo.RequiredHeroesPower;

            // The background name is the text between the first and second underscores of the
            // mission name. For "m_forest_03", nameRegion is 2 and the second underscore is at 8,
            // giving "forest" and Assets/_CONTENT/GUI/Missions/forest.png. With no underscore, or
            // only one, the second search returns -1 and "Empty" is used.
            var nameRegion = _missionInfo.Name.IndexOf('_') + 1;
            var regionLength = _missionInfo.Name.IndexOf('_', nameRegion);
            string name = "Empty";
            if (nameRegion != -1 && regionLength != -1)
            {
                name = _missionInfo.Name.Substring(nameRegion, regionLength - nameRegion);
            }
            data.missionBackgroundPath = string.Format("Assets/_CONTENT/GUI/Missions/{0}.png", name);

            data.titlesObjectives = _missionInfo.MissionObjectiveDescriptions;
            data.autocompletePrice = _missionInfo.AutocompletePrice;
            data.difficultyLevel = _missionInfo.ParentChapter.ParentDifficulty.Level;
            data.lootData = _missionInfo.WinLootData;
            // Progress data can be null; in that case the player-specific fields of data stay as
            // constructed.
            var missionData = _contextHolder.PlayerData.PveMissions.Get();
            if (missionData != null)
            {
                data.UpdateByUserData(missionData.GetMissionData(_missionInfo.Uid), GetUserTokensForMissions());
            }

            var chapterInfo = _missionInfo.ParentChapter;
            // The finish mission has no next neighbour. Any other mission takes the one at
            // IndexInChapter + 1 and enables the next button only if all of that mission's parents
            // are completed.
            if (chapterInfo.FinishMission != _missionInfo)
            {
                var nextMissionInfo = chapterInfo.GetMission(_missionInfo.IndexInChapter + 1);
                data.isNextMissionEnabled = IsMissionEnabled(nextMissionInfo);
                _nextMissionUid = nextMissionInfo.Uid;
            }
            // Every mission except the chapter's start can step back, and the prev button is
            // enabled without checking the earlier mission's progress.
            if (chapterInfo.StartMission != _missionInfo)
            {
                data.isPrevMissionEnabled = true;
                _prevMissionUid = chapterInfo.GetMission(_missionInfo.IndexInChapter - 1).Uid;
            }
            _screenController.SelectMission(data);
        }

        #endregion

        #region GUIMissoinInfoScreenController events handlers

        /// <summary>
        /// Passes titles produced by the controller on to the header of the shared control frame.
        /// </summary>
        private void HandleTitleChanged(string title)
        {
            _contextHolder.ControlFrame.SetTitle(title);
        }

        private void HandleBtnFightClick()
        {
            // Example: with 2 heroes owned, 2 < 3 shows a warning on the blocker layer; with 3 or
            // more, the battle starts for this mission's chapter type and uid.
            if (_contextHolder.PlayerData.Heroes.Get().Items.Length < MIN_OWNED_HEROES_FOR_START_MISSION)
            {
                string message = I2.Loc.ScriptLocalization.Get("main_menu/campaign_locked_not_enough_heroes_text");
                string caption = I2.Loc.ScriptLocalization.Get("main_menu/campaign_locked_title");
                var alert = WidgetAlertPopupController.CreateWarningAlert(caption, message);
                WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
            }
            else
            {
                _contextHolder.SwitchToAsyncBattle(_missionInfo.ParentChapter.Type, _missionInfo.Uid);
            }
        }

        /// <summary>
        /// Auto-complete sends a zero-length PVE result with three stars and automatic set, and the
        /// server decides whether the player has enough tokens.
        /// </summary>
        private void HandleBtnAutoFightClick()
        {
            // Only the local player's result is sent, and it is marked as a win.
            var playerResult = new BattlePlayerResult();
            playerResult.PlayerId = _contextHolder.PlayerData.PlayerID;
            playerResult.ResultType = BattleResultType.Win;
            var requestData = new SaveAsyncPveBattleResultRequest(BattleType.AsyncPVE, new[] { playerResult }, 0,
                _missionInfo.ParentChapter.Uid, _missionInfo.Uid, completed: true, stars: 3, automatic: true);
            SendCompletePveMission(requestData);
        }

        private void HandleBtnPrevMissionClick()
        {
            // Both neighbour handlers re-run SetMissionUid, which works out the neighbours again
            // around the new mission.
            SetMissionUid(_prevMissionUid);
        }

        private void HandleBtnNextMissionClick()
        {
            SetMissionUid(_nextMissionUid);
        }

        #endregion

        #region UserDatas events handlers

        /// <summary>
        /// Inventory changes can alter the token count. The handler reads mission progress and
        /// next-mission availability again so the controller gets a full update.
        /// </summary>
        private void OnInventoryDataChanged(IInventoryData data)
        {
            var missionData = _contextHolder.PlayerData.PveMissions.Get();
            if (missionData != null)
            {
                var mission = missionData.GetMissionData(_missionInfo);
                _screenController.UpdateMission(mission, GetUserTokensForMissions(), IsMissionEnabled(_nextMissionUid));
            }
        }

        private void OnPveMissionsDataChanged(PveMissions data)
        {
            // Uses the PveMissions it is given instead of reading it again.
            // IsMissionEnabled(_nextMissionUid) is false when there is no next mission.
            var mission = data.GetMissionData(_missionInfo);
            _screenController.UpdateMission(mission, GetUserTokensForMissions(), IsMissionEnabled(_nextMissionUid));
        }

        #endregion

        #region helpers

        /// <summary>
        /// Builds a rich-text header inside two color tags. An act with IndexInDifficulty 1 and a
        /// mission with MissionIndexInAct 4 give "&lt;act prefix&gt; II &lt;mission prefix&gt; 5".
        /// </summary>
        private string GetHeaderName(IMissionInfo missionInfo)
        {
            var result = string.Format(
                "<color=#fff477>{0} {1}</color> <color=#effaff>{2} {3}</color>",
                I2.Loc.ScriptLocalization.Get("missions_screen/act_prefix"),
                GetIndexString(missionInfo.ParentChapter.IndexInDifficulty),
                I2.Loc.ScriptLocalization.Get("missions_screen/mission_prefix"),
                missionInfo.MissionIndexInAct + 1
                );
            return result;
        }

        /// <summary>
        /// Maps a zero-based act index to a Roman numeral up to V; any other index, negative ones
        /// included, falls back to "I".
        /// </summary>
        private string GetIndexString(int index)
        {
            switch (index)
            {
		        case 0:
			        return "I";
		        case 1:
			        return "II";
		        case 2:
			        return "III";
		        case 3:
			        return "IV";
		        case 4:
			        return "V";
		        default:
			        return "I";
            }
        }

        private bool IsMissionEnabled(string missionUid)
        {                        
            // A null or empty uid, as at a chapter's finish mission, counts as disabled.
            if (String.IsNullOrEmpty(missionUid))
            {
                return false;
            }            
            var missionInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetMission(missionUid);            
            return IsMissionEnabled(missionInfo);
        }

        /// <summary>
        /// In offline mode without a meta connection, every mission is open. Otherwise missing
        /// progress data disables the mission, and each parent mission needs data marked completed;
        /// a mission with no parents is enabled.
        /// </summary>
        private bool IsMissionEnabled(IMissionInfo missionInfo)
        {
            if (Client.Core.Director.Instance.GameConfig.offlineMode.Data && !NetworkLayer.Instance.IsMetaConnected)
            {
                return true;
            }

            var missionsData = _contextHolder.PlayerData.PveMissions.Get();
            if (missionsData == null)
            {
                return false;
            }            
            foreach (var parentMissionInfo in missionInfo.ParentMissions)
            {
                var parentMissionData = missionsData.GetMissionData(parentMissionInfo);
                if (parentMissionData == null || !parentMissionData.IsCompleted)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a battle result query and keeps the network buttons disabled until the answer has
        /// been fully handled. With no connection the request is dropped silently; while another
        /// request is pending it is dropped with an error log.
        /// </summary>
        private void SendCompletePveMission(SaveAsyncBattleResultRequest requestData)
        {
            if (!NetworkLayer.Instance.IsMetaConnected)
                return;

            if (_processingMessage != null)
            {
                Log.e("Complete pve mission is already in process; only one action in time is possible");
                return;
            }

            // sent is captured by the closure before it is assigned, so onAnswerProcess can
            // compare it with _processingMessage once the query exists.
            ClientMessage sent = null;
            Action onAnswerProcess = () =>
            {
                // An answer to a request that Hide dropped, or that a newer one replaced, leaves both alone.
                if (_processingMessage != sent)
                    return;
                _screenController.SetNetworkButtonsActive(true);
                _processingMessage = null;                
            };
            sent = _processingMessage = _contextHolder.Network.SendQuery(
                MetaCommand.Battle,
                (byte)BattleSubCommand.SaveBattleResult,
                requestData,
                this);
            // The handler is attached after SendQuery returns. Every branch ends in
            // onAnswerProcess, either directly or when the alert or reward window closes, so the
            // buttons come back only after the player has dismissed what was shown.
            _processingMessage.ResponseHandler(msg =>
                {
                    if (msg.ResponseState != Error.Success)
                    {
                        Log.e("Can't complete pve mission '{0}'", msg.ResponseState);
                        // Every failure state shows the same not-enough-resources warning.
                        var alert = WidgetAlertPopupController.CreateWarningAlert(
                            I2.Loc.ScriptLocalization.warnings.not_enough_resources_title,
                            I2.Loc.ScriptLocalization.warnings.not_enough_resourses_for_autoplay_text);
                        alert.SetCloseCallback(() => onAnswerProcess.Invoke());
                        WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
                    }
                    else
                    {
                        var message = msg.ResponseData as SaveAsyncBattleResultResponse;
                        if (message != null)
                        {
                            if (message.Rewards.IsValid)
                            {
                                // The reward window gets onAnswerProcess as its callback, so the
                                // button reset waits until that callback runs.
                                _contextHolder.ShowRewardWindow(message.Rewards, onAnswerProcess);
                            }
                            else
                            {
                                onAnswerProcess.Invoke();
                            }
                        }
                        else
                        {
                            onAnswerProcess.Invoke();
                            Log.e("msg.ResponseData {0} is of type {1} instead of {2}", msg.ResponseData, msg.ResponseData.GetType(), typeof(SaveAsyncBattleResultResponse));
                        }
                    }
                }
                );
            // Buttons are disabled only once a query was actually sent; the early returns above
            // leave them as they were.
            _screenController.SetNetworkButtonsActive(false);
        }

        /// <summary>
        /// Reads the player's count of the MISSION_TOKENS currency item; the inventory is used
        /// without a null check, so inventory data must be present.
        /// </summary>
        private int GetUserTokensForMissions()
        {
            var tokensItem = _contextHolder.InventoryDescriptionsProvider.InventoryDescriptions.GetCurrencyItemData(
                    CurrencyItemType.MISSION_TOKENS);
            return _contextHolder.PlayerData.InventoryData.Get().GetItemCount(tokensItem.Id);
        }

        /// <summary>
        /// Checks the developer flag again, then sends a non-automatic completion with the star
        /// count the controller passes in.
        /// </summary>
        private void HandleBtnCompleteClick(int stars)
        {
            if (!Client.Core.Director.Instance.GameConfig.developersBuild.Data)
            {
                return;
            }

            // A win the developer forces: the protocol here has no result type of its own for it.
            var playerResult = new BattlePlayerResult()
            {
                ResultType = BattleResultType.Win,
                PlayerId = _contextHolder.PlayerData.PlayerID,
            };

            var requestData = new SaveAsyncPveBattleResultRequest(BattleType.AsyncPVE, new[] { playerResult }, 0,
                _missionInfo.ParentChapter.Uid, _missionInfo.Uid, completed: true, stars: stars, automatic: false);
            SendCompletePveMission(requestData);
        }

        #endregion
    }



    /// <summary>
    ///     Экран отображения списка миссий
    /// </summary>
    public class MainMenuMissionsScreen : MainMenuBaseScreen, IUserMissionsDataProvider, INetworkResponseListener
    {
        #region members

        /// <summary>
        /// The act reward claim still awaiting its answer; while it is non-null further claims are
        /// refused, and the response handler clears it on every outcome.
        /// </summary>
        private ClientMessage _claimRewardProcessingMessage;
        /// <summary>
        /// Created in Init with this screen as its IUserMissionsDataProvider, so the controller
        /// asks about locks and stars through the explicit interface members below.
        /// </summary>
        private GUIMissionsScreenController _screenController;

        #endregion

        #region constructor

        public MainMenuMissionsScreen(IScreenHolder screenHolder, IContextHolder contextHolder)
            : base(screenHolder, contextHolder)
        {
            _type = ScreenType.Missions;
            _isModal = true;
        }

        #endregion        

        #region overrides

        protected override BaseWindowController screenController
        {
            get { return _screenController; }
        }

        /// <summary>
        /// First stage of initialization - before initialization of other screens
        /// </summary>
        public override void Init()
        {
            base.Init();

            _screenController = new GUIMissionsScreenController(_contextHolder.MissionsInfoProvider,
                this);
        }

        public override void Show()
        {
            // Handlers are assigned rather than added, which replaces any earlier handler; Hide
            // sets them back to null.
            _screenController.OnButtonMissionClicked = HandleBtnMissionClick;
            _screenController.OnTryCollectRewardFromAct = HandleCollectActReward;

            base.Show();
        }

        public override void Hide()
        {
            _screenController.OnButtonMissionClicked = null;
            _screenController.OnTryCollectRewardFromAct = null;

            base.Hide();
            _screenController = null;
        }

        public override void Activate()
        {
            base.Activate ();

	        _contextHolder.ControlFrame.SwitchBackground(true);
            _contextHolder.ControlFrame.SwitchPlayerInfoButton(false);
            _contextHolder.ControlFrame.SwitchLeftPanel(false);
            _contextHolder.ControlFrame.SwitchReturnButton(true);

            _contextHolder.ControlFrame.SwitchToHomeButton();
            _contextHolder.ControlFrame.SetTitle(I2.Loc.ScriptLocalization.Get("missions_screen/header_title_missions"));

            // Acts are refreshed on each activation, before binding, so progress that changed
            // while the data handlers were detached is shown.
            _screenController.RefreshActs();
            _contextHolder.PlayerData.PveMissions.Bind(OnPveMissionsDataChanged, false);
            _contextHolder.PlayerData.PveActs.Bind(OnPveActDataChanged, false);
        }

        public override void Deactivate()
        {
            _contextHolder.PlayerData.PveMissions.Detach(OnPveMissionsDataChanged);
            _contextHolder.PlayerData.PveActs.Detach(OnPveActDataChanged);

            base.Deactivate();
        }

        #endregion        

        #region GUIMissionsScreenController events handlers

        private void HandleBtnMissionClick(string missionUid)
        {
            // Passes the uid in a MissionInfoContext, the context type the info screen reads in
            // SetupParameters.
            _screenHolder.ShowScreen(ScreenType.MissionInfo, new MissionInfoContext() { missionUid = missionUid });
        }

        

        #endregion

        #region IUserMissionsDataProvider

        private void OnPveMissionsDataChanged(PveMissions data)
        {
            // Both data callbacks only ask the controller to redraw missions or acts; the data
            // they are given is not used.
            _screenController.RefreshMissions();
        }

        private void OnPveActDataChanged(PveActs data)
        {
            _screenController.RefreshActs();
        }

        /// <summary>
        /// Only a chapter with three stars can claim its reward; clicks while a claim is pending
        /// are logged and ignored.
        /// </summary>
        private void HandleCollectActReward(string chapterUid)
        {
            if (!IsChapterMastered(chapterUid))
            {
                return;
            }
            if (_claimRewardProcessingMessage != null)
            {
                Log.w("Command to claim reward in act already sent, wait until you get response.");
                return;
            }

            var requestData = new PveActRewarRequest(chapterUid, true);
            _claimRewardProcessingMessage = _contextHolder.Network.SendQuery(MetaCommand.PVE_MISSIONS, (byte)MissionsCommand.CLAIM_ACT_REWARD, requestData, this);
            _claimRewardProcessingMessage.ResponseHandler(msg =>
                {
                    if (msg.ResponseState != Error.Success)
                    {
                        Log.e("Can't get mastering reward for chapter(uid:'{1}') with error message '{0}'", msg.ResponseState, chapterUid);
                    }
                    else
                    {
                        var message = msg.ResponseData as Shared.Protocol.Rewards.RewardsResponse;
                        if (message != null)
                        {
                            if (message.IsValid)
                            {
                                // A successful answer whose rewards are not valid shows nothing.
                                _contextHolder.ShowRewardWindow(message);
                            }
                        }
                        else
                        {
                            Log.e("msg.ResponseData {0} is of type {1} instead of {2}", msg.ResponseData, msg.ResponseData.GetType(), typeof(Shared.Protocol.Rewards.RewardsResponse));
                        }
                    }
                    // Cleared after every outcome, errors included, so the player can try again.
                    _claimRewardProcessingMessage = null;
                }
                );
        }

        /// <summary>
        /// A difficulty is enabled when it exists, has at least one chapter, and its start chapter
        /// passes IsChapterEnabled.
        /// </summary>
        bool IUserMissionsDataProvider.IsDifficultyEnabled(DifficultyLevel difficulty)
        {
            var difficultyInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetDifficulty(difficulty);
            if (difficultyInfo == null)
            {
                return false;
            }            
            if (difficultyInfo.ChaptersInfoCount == 0)
            {
                return false;
            }            
            var chapterFirstInDifficulty = difficultyInfo.StartChapter;
            if (IsChapterEnabled(chapterFirstInDifficulty))
            {
                return true;
            }
            return false;
        }

        string IUserMissionsDataProvider.GetLockedMessageForDifficulty(DifficultyLevel difficulty)
        {
            // The same localized message is used for every difficulty.
            return Constants.GetLocalizedAlertMessage("missions_screen/locked_difficulty");
        }

        bool IUserMissionsDataProvider.IsChapterEnabled(string chapterUid)
        {
            var chapterInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetChapter(chapterUid);
            return this.IsChapterEnabled(chapterInfo);
        }

        private bool IsChapterMastered(string chapterUid)
        {
            // Mastered means exactly 3 stars recorded for the act; an act with no data is not
            // mastered.
            var data = _contextHolder.PlayerData.PveActs.Get().GetPveActData(chapterUid);
            if (data == null)
            {
                return false;
            }
            return 3 == data.Stars;
        }

        bool IUserMissionsDataProvider.IsChapterMastered(string chapterUid)
        {
            return IsChapterMastered(chapterUid);
        }

        bool IUserMissionsDataProvider.IsChapterRewardClaimed(string chapterUid)
        {
            var data = _contextHolder.PlayerData.PveActs.Get().GetPveActData(chapterUid);
            if (data == null)
            {
                // An act with no data counts as not yet claimed.
                return false;
            }
            return data.IsRewardConsumed;
        }

        int IUserMissionsDataProvider.GetChapterStars(string chapterUid)
        {
            // Sums the stars of completed missions only: completed missions with 3 and 2 stars
            // plus one uncompleted mission give 5. With no progress data the result is 0.
            int result = 0;
            var missionsData = _contextHolder.PlayerData.PveMissions.Get();
            if (missionsData == null)
            {
                return result;
            }
            var finishMissionInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetChapter(chapterUid);
            foreach (var missionInfo in finishMissionInfo.MissionsInfo)
            {
                var missionData = missionsData.GetMissionData(missionInfo);
                if (missionData != null && missionData.IsCompleted)
                {
                    result += missionData.Stars;
                }
            }
            return result;
        }

        string IUserMissionsDataProvider.GetLockedMessageForChapter(string chapterUid)
        {
            // A chapter with no previous chapter gets an error log and an unlocalized fallback
            // string. Otherwise the message names both chapters if the previous one is open, and
            // only this chapter if that one is locked too.
            var chapterInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetChapter(chapterUid);
            if (chapterInfo.PreviousChapter == null)
            {
                Log.e("Something goes wrong, user enter into locked difficuty");
                return "It is first act in difficulty, access to it denied for you";

            }
            if (this.IsChapterEnabled(chapterInfo.PreviousChapter))
            {
                var template = Constants.GetLocalizedAlertMessage("missions_screen/locked_chapter_to_prev_chapter");
                return string.Format(template, I2.Loc.ScriptLocalization.Get(chapterInfo.Name),
                    I2.Loc.ScriptLocalization.Get(chapterInfo.PreviousChapter.Name));
            }
            else
            {
                var template = Constants.GetLocalizedAlertMessage("missions_screen/locked_chapter_to_other_chapters");
                return string.Format(template,
                    I2.Loc.ScriptLocalization.Get(chapterInfo.Name));
            }

        }

        string IUserMissionsDataProvider.GetLockedMessageForMission(string missionUid)
        {
            // The message names this mission and its chapter, not the parent missions that are
            // still missing.
            var missionInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetMission(missionUid);
            var template = Constants.GetLocalizedAlertMessage("missions_screen/locked_mission_to_prev_mission");
            return string.Format(template,
                    I2.Loc.ScriptLocalization.Get(missionInfo.DisplayName),
                    I2.Loc.ScriptLocalization.Get(missionInfo.ParentChapter.Name));
        }

        bool IUserMissionsDataProvider.IsMissionEnabled(string missionUid)
        {            
            // Same rule as the info screen's helper, except that the null check sits inside the
            // loop, so a mission with no parents is enabled even when progress data is null.
            if (Client.Core.Director.Instance.GameConfig.offlineMode.Data && !NetworkLayer.Instance.IsMetaConnected)
            {
                return true;
            }

            var missionsData = _contextHolder.PlayerData.PveMissions.Get();
            var missionInfo = _contextHolder.MissionsInfoProvider.MissionsDescription.GetMission(missionUid);            
            foreach (var parentMissionInfo in missionInfo.ParentMissions)
            {
                if (missionsData == null)
                {
                    return false;
                }
                var parentMissionData = missionsData.GetMissionData(parentMissionInfo);
                if (parentMissionData == null || !parentMissionData.IsCompleted)
                {
                    return false;
                }
            }
            return true;
        }

        bool IsChapterEnabled(IChapterInfo chapterInfo)
        {
            // A chapter opens when each parent chapter's finish mission is completed; with no
            // parents it is open even without progress data. Offline without a meta connection,
            // every chapter is open.
            if (Client.Core.Director.Instance.GameConfig.offlineMode.Data && !NetworkLayer.Instance.IsMetaConnected)
            {
                return true;
            }

            var missionsData = _contextHolder.PlayerData.PveMissions.Get();
            foreach (var parentChapterInfo in chapterInfo.ParentChapters)
            {
                if (missionsData == null)
                {
                    return false;
                }
                var partentChapterFinishMissionData = missionsData.GetMissionData(parentChapterInfo.FinishMission);
                if (partentChapterFinishMissionData == null || !partentChapterFinishMissionData.IsCompleted)
                {
                    return false;
                }
            }
            return true;
        }

        MissionData IUserMissionsDataProvider.GetMissionData(string missionUid)
        {
            // Returns null when there is no progress data; otherwise it returns the lookup by uid.
            var missionsData = _contextHolder.PlayerData.PveMissions.Get();
            if (missionsData == null)
            {
                return null;
            }
            return missionsData.GetMissionData(missionUid);
        }

        #endregion
    }
}
