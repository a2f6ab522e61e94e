/*
 * The battle's HUD: it owns the in-battle windows and joins them to the battle. The move stick and
 * the ability and attack buttons (the joystick window) drive the player's input handler; the
 * scoreboard and settings buttons open their windows (the settings' cheat console sends its
 * commands to the battle, its surrender button raises Surrendered); the announcer, the scoreboard
 * and the joystick follow the battle's events and blueprints (kills, spawns, statistics, class
 * changes, the hero's abilities and parameters, cast results, the end of the battle) and the HUD
 * lists the pings and chat; idle time in automatic battles goes through the AFK module to the
 * input handler. The battle's view (BattleViewer) makes it when the battle connects and calls
 * Show; at the end the owner of the battle shows the result with ShowBattleResult and hears
 * AfterBattleContinue.
 */
using System;
using System.Collections.Generic;
using Client.Battle;
using Client.UI;
using Client.Visual.Controllers;
using Geom2d;
using MobaUI;
using Shared;
using Shared.Battle;
using Shared.Battle.Blueprints;
using Shared.Battle.Trusted.PVEBattleScriptEvents;
using Shared.CommonData;
using Shared.Meta;
using UISystem;
using static Shared.Battle.Common;
using WindowType = UISystem.Constants.WindowType;
using WindowsLayer = UISystem.Constants.WindowsLayer;

namespace Client.Visual.Modules
{
    public class HUDModule : IVisibilityController
    {
        private const int MAX_NOTIFICATIONS = 20;

        private readonly IUntrustedWorldCtl mWorldCtl;
        private readonly bool mGameWithBots;
        private readonly PlayerDataSet mPlayerHeroSet;
        private readonly Dictionary<HUDElement, IVisibilityElement> mElements = new Dictionary<HUDElement, IVisibilityElement>();
        private readonly HashSet<HUDElement> mBlocked = new HashSet<HUDElement>();
        private readonly List<string> mNotifications = new List<string>();
        private readonly AfkModule mAfk;
        private IUserInputHandler mInput;
        private ID<IEntity> mControlledUnit = ID<IEntity>.Invalid;

        /// <summary>The player gave the battle up (the settings' surrender button).</summary>
        public event Action Surrendered;

        /// <summary>The player closed the battle result.</summary>
        public event Action AfterBattleContinue;

        public HUDModule(IUntrustedWorldCtl worldCtl, BattleType battleType, bool gameWithBots, PlayerDataSet playerHeroSet, GameContext gameContext)
        {
            mWorldCtl = worldCtl;
            mGameWithBots = gameWithBots;
            mPlayerHeroSet = playerHeroSet;

            Joystick = new JoystickController(this);
            Joystick.World = World;
            Joystick.MoveEvent += OnMove;
            Joystick.AbilityButtonEvent += OnAbilityButton;
            Joystick.AttackEvent += OnAttack;

            AnnounceMessage = new AnnounceWidgetController(WindowType.AnnounceWidget);
            AnnounceMessage.World = World;
            AnnounceMessage.PlayerHeroSet = playerHeroSet;

            Scoreboard = new GUIIngameScoreboardScreenController(WindowType.IngameScoreboard, gameWithBots);
            Scoreboard.World = World;
            Scoreboard.PlayerHeroSet = playerHeroSet;

            ScoreboardButton = new GUIButtonController(WindowType.ScoreboardButton);
            ScoreboardButton.ClickActionDelegate = () => WindowsPool.Instance.ShowWindow(Scoreboard, WindowsLayer.High);

            InGameSettings = new GUIIngameSettingsScreenController(battleType == BattleType.SyncPVP, gameContext);
            InGameSettings.CheatEnterDelegate = worldCtl.PushCheat;
            InGameSettings.DisableDebugUIDelegate = Core.Director.Instance.GameConfig.IsDisableDebugInterface.Set;
            InGameSettings.SurrenderClickedDelegate = OnSurrenderClicked;
            ((IVisibilityController)this).RegisterElement(InGameSettings);

            SettingsButton = new GUIButtonController(WindowType.SettingsButton);
            SettingsButton.ClickActionDelegate = () => WindowsPool.Instance.ShowWindow(InGameSettings, WindowsLayer.High);

            AbilityInfo = new GUIIngameAbilityInfoController();
            SummonerPowerPopup = new GUIPopupSummonerPowerController(null, WindowType.SummonerPowerPopup);

            mAfk = new AfkModule(battleType);
            mAfk.OnUserActivityChange += OnUserActivityChange;
        }

        public IWorldView World { get { return mWorldCtl.World; } }

        public JoystickController Joystick { get; private set; }
        public AnnounceWidgetController AnnounceMessage { get; private set; }
        public GUIIngameScoreboardScreenController Scoreboard { get; private set; }
        public GUIButtonController ScoreboardButton { get; private set; }
        public GUIIngameAbilityInfoController AbilityInfo { get; private set; }
        public GUIIngameSettingsScreenController InGameSettings { get; private set; }
        public GUIButtonController SettingsButton { get; private set; }
        public GUIPopupSummonerPowerController SummonerPowerPopup { get; private set; }

        /// <summary>Pings and chat messages of the battle as the HUD lists them, newest last.</summary>
        public IList<string> Notifications { get { return mNotifications; } }

        /// <summary>
        /// Shows the HUD's standing windows: the joystick, the announcer and the scoreboard and
        /// settings buttons.
        /// </summary>
        public void Show()
        {
            WindowsPool.Instance.ShowWindow(Joystick, WindowsLayer.Normal);
            WindowsPool.Instance.ShowWindow(AnnounceMessage, WindowsLayer.Normal);
            WindowsPool.Instance.ShowWindow(ScoreboardButton, WindowsLayer.Normal);
            WindowsPool.Instance.ShowWindow(SettingsButton, WindowsLayer.Normal);
            mAfk.SetActive(true);
            Core.Director.Instance.Scheduler.ScheduleUpdate(Update, 0f);
        }

        public void Hide()
        {
            mAfk.SetActive(false);
            if (Core.Director.Exists)
                Core.Director.Instance.Scheduler.Unschedule(Update, false);
            WindowsPool.Instance.HideWindow(Joystick);
            WindowsPool.Instance.HideWindow(AnnounceMessage);
            WindowsPool.Instance.HideWindow(ScoreboardButton);
            WindowsPool.Instance.HideWindow(SettingsButton);
            WindowsPool.Instance.HideWindow(InGameSettings);
            WindowsPool.Instance.HideWindow(Scoreboard);
        }

        /// <summary>
        /// Shows the battle's result in place of the HUD: a PVE mission's result (won or lost, the
        /// battle's time, the mission's quests), else the after-battle scoreboard; its continue
        /// button raises AfterBattleContinue.
        /// </summary>
        public BaseWindowController ShowBattleResult(bool isVictory, bool isPve, int battleSeconds, List<QuestInfo> quests)
        {
            Hide();
            BaseWindowController result;
            if (isPve)
            {
                var pve = new GUIAfterBattlePVEController(battleSeconds, quests, WindowType.AfterBattlePVE, isVictory);
                pve.ContinueClicked = OnAfterBattleContinue;
                result = pve;
            }
            else
            {
                var scoreboard = new GUIScoreboardAfterbattleScreenController(mGameWithBots);
                scoreboard.IsVictory = isVictory;
                scoreboard.World = World;
                scoreboard.PlayerHeroSet = mPlayerHeroSet;
                scoreboard.ControlledUnitID = mControlledUnit;
                scoreboard.Summary = Scoreboard.Summary;
                scoreboard.ClickContinueDelegate = OnAfterBattleContinue;
                result = scoreboard;
            }
            WindowsPool.Instance.ShowWindow(result, WindowsLayer.High);
            return result;
        }

        /// <summary>
        /// Shows what the controlled hero's abilities and the player's summoner's power do.
        /// </summary>
        public void ShowAbilityInfo(ISummonersPowerDescriptions summonersPowers, int summonerPowerId)
        {
            IUnit unit = World.FindUnit(mControlledUnit);
            if (unit == null)
                return;
            WindowsPool.Instance.ShowWindow(AbilityInfo, WindowsLayer.High);
            AbilityInfo.UpdateDescription(World.Descriptions.GetUnitDescription(unit.DescriptionId), summonersPowers, summonerPowerId);
        }

        /// <summary>
        /// The player's input handler, given the input settings (UserInputConfig's) it aims with.
        /// </summary>
        public void SetUserInputHandler(IUserInputHandler handler)
        {
            mInput = handler;
            if (handler != null)
                handler.SetUserInputHandlerConfig(new UserInputConfig());
        }

        public void SetControlledUnit(ID<IEntity> unitId)
        {
            mControlledUnit = unitId;
            Scoreboard.ControlledUnitID = unitId;
            IUnit unit = World.FindUnit(unitId);
            if (unit != null)
            {
                AnnounceMessage.UpdateCurrentPlayerUnit(unit, World.ServerTime);
                RefreshAbilitySet(unit, unit.AbilitySet);
            }
        }

        public void UpdateStatistics(StatisticsSummary statistics)
        {
            Scoreboard.Summary = statistics;
        }

        /// <summary>
        /// The controlled hero's abilities: each button shows the ability in its slot (its icon,
        /// an aiming stick when the ability aims) or hides when the slot is empty.
        /// </summary>
        public void RefreshAbilitySet(IUnit unit, IAbilitySet abilitySet)
        {
            if (unit.Id != mControlledUnit || abilitySet == null)
                return;
            for (var type = JoystickButtonType.ATTACK; type < JoystickButtonType.COUNT; type++)
            {
                int slotTypeId;
                AbilitySlotType slotType = Untrusted.GetSlot(type, out slotTypeId);
                IAbilitySlotInfo slot = abilitySet.GetSlotInfo(slotType, slotTypeId);
                if (slot == null || slot.AbilityId <= 0)
                {
                    Joystick.HideButton(type);
                    continue;
                }
                Joystick.ShowButton(type);
                var ui = slot.TargetSelector != null ? slot.TargetSelector.UIData : null;
                Joystick.ChangeAbility(type, ui != null && ui.UseMiniJoystick, ui != null ? ui.JoystickIconPrefabId : (ushort)0, slot.AbilityId);
            }
        }

        /// <summary>
        /// Each frame the controlled hero's buttons show the cooldown left of their slots; the
        /// button of a ready slot is enabled again (after its cast or its cooldown).
        /// </summary>
        private void RefreshCooldowns()
        {
            IUnit unit = World.FindUnit(mControlledUnit);
            if (unit == null || unit.AbilitySet == null)
                return;
            for (var type = JoystickButtonType.ATTACK; type < JoystickButtonType.COUNT; type++)
            {
                int slotTypeId;
                AbilitySlotType slotType = Untrusted.GetSlot(type, out slotTypeId);
                IAbilitySlotInfo slot = unit.AbilitySet.GetSlotInfo(slotType, slotTypeId);
                if (slot == null || slot.AbilityId <= 0)
                    continue;
                float timeLeft = (float)(slot.Readiness - World.ServerTime).Seconds;
                Joystick.SetButtonCooldown(type, timeLeft, (float)slot.Cooldown.Seconds);
            }
        }

        public void RefreshClassType(IUnit unit, UnitClassValue classType)
        {
            Scoreboard.RefreshUnitClassType(unit.Id, classType);
            AnnounceMessage.RefreshUnitClassType(unit.Id, classType);
        }

        public void RefreshParamSet(IUnit unit, IUnitParams parameters)
        {
            if (unit.Id == mControlledUnit)
                Joystick.RefreshParamSet(parameters);
        }

        public void ExecuteBlueprint(TowerPing data)
        {
            AddNotification(string.Format("ping: tower {0}", data.Target));
        }

        public void ExecuteBlueprint(PositionPing data)
        {
            AddNotification(string.Format("ping: {0} at {1}", data.Notification, data.Position));
        }

        public void ExecuteBlueprint(PlayerPing data)
        {
            AddNotification(string.Format("ping: {0} on {1}", data.Notification, data.Target));
        }

        public void ExecuteBlueprint(PlayerChatMessage data)
        {
            AddNotification(string.Format("chat: {0} {1} from {2}", data.MessageGroup, data.MessageId, data.Target));
        }

        /// <summary>The server answered a cast: the buttons leave their pressed and after-cast states.</summary>
        public void ProcessTryCastResult(TryCastResult data)
        {
            Joystick.RefreshJoystick();
        }

        private void OnSurrenderClicked(bool surrender)
        {
            if (surrender && Surrendered != null)
                Surrendered();
        }

        private void AddNotification(string text)
        {
            mNotifications.Add(text);
            if (mNotifications.Count > MAX_NOTIFICATIONS)
                mNotifications.RemoveAt(0);
        }

        private void Update()
        {
            if (mInput != null)
                mAfk.Update(mInput.LastActivityTime);
            RefreshCooldowns();
        }

        private void OnUserActivityChange(AfkState state)
        {
            if (mInput != null)
                mInput.AfkStateChange(state);
        }

        private void OnMove(UnityEngine.Vector2 direction, float power)
        {
            if (mInput != null)
                mInput.Move(new Vector(direction.x, direction.y), power);
        }

        private void OnAbilityButton(JoystickButtonEventArgs args)
        {
            if (mInput != null)
                mInput.AbilityAction(args, (type, selector) => { });
        }

        private void OnAttack(DefaultAttackButtonEventArgs args)
        {
            if (mInput != null)
                mInput.AttackAction(args);
        }

        private void OnAfterBattleContinue()
        {
            if (AfterBattleContinue != null)
                AfterBattleContinue();
        }

        #region IVisibilityController

        void IVisibilityController.RegisterElement(IVisibilityElement element, bool isShowed)
        {
            mElements[element.Identifier] = element;
            if (isShowed)
                element.ShowElement();
            else
                element.HideElement();
        }

        void IVisibilityController.UnregisterElement(IVisibilityElement element)
        {
            IVisibilityElement registered;
            if (mElements.TryGetValue(element.Identifier, out registered) && registered == element)
                mElements.Remove(element.Identifier);
        }

        void IVisibilityController.ShowElement(HUDElement elementIdentifier)
        {
            IVisibilityElement element;
            if (mElements.TryGetValue(elementIdentifier, out element) && !mBlocked.Contains(elementIdentifier))
                element.ShowElement();
        }

        void IVisibilityController.HideElement(HUDElement elementIdentifier)
        {
            IVisibilityElement element;
            if (mElements.TryGetValue(elementIdentifier, out element) && !mBlocked.Contains(elementIdentifier))
                element.HideElement();
        }

        /// <summary>A blocked element stays as it is: showing and hiding it is refused.</summary>
        void IVisibilityController.BlockElement(HUDElement elementIdentifier)
        {
            mBlocked.Add(elementIdentifier);
        }

        void IVisibilityController.UnblockElement(HUDElement elementIdentifier)
        {
            mBlocked.Remove(elementIdentifier);
        }

        void IVisibilityController.HightlightElement(HUDElement elementIdentifier, string actionId)
        {
            IVisibilityElement element;
            if (mElements.TryGetValue(elementIdentifier, out element))
                element.HightlightElement(() => { });
        }

        void IVisibilityController.HightlightOffElement(HUDElement elementIdentifier, string actionId)
        {
            IVisibilityElement element;
            if (mElements.TryGetValue(elementIdentifier, out element))
                element.HightlightOffElement();
        }

        void IVisibilityController.Destroy()
        {
            Hide();
            mElements.Clear();
        }

        #endregion
    }
}
