/*
 * Defines the client-side base for a battle network transport, plus a listener that ignores every
 * battle event. BattleNest keeps a transport state that may only move forward through the
 * TransportState order. It lets logic and visual ticks through to the subclass only while that
 * state is InBattle. Subclasses report progress through the protected On* helpers, which raise the
 * public events for subscribers. Destroy resets every registered singleton, unless told not to,
 * and then hands cleanup to the subclass. LoadDescriptions builds a unit description set that
 * always holds the hero descriptions first, then those from the given path.
 */
using System;
using System.Collections.Generic;
using Client.Network;
using DBG;
using Network.Core;
using Shared;
using Shared.Battle;
using static Shared.Battle.Common;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol;

namespace Client.Battle {
    /// <summary>
    /// Subclasses supply connecting, servicing, ticking and teardown, and move State forward as the
    /// connection goes on.
    /// </summary>
    public abstract class BattleNest {
        /// <summary>
        /// A flag set, so SendReceive (value 3) asks Service for both directions in one call.
        /// </summary>
        [Flags]
        public enum ServiceType {
            Send                    = 1 << 0,
            Receive                 = 1 << 1,
            SendReceive             = Send | Receive,
        }

        /// <summary>
        /// Carries everything loaded before a battle: topology, this client's role, mission, map,
        /// unit descriptions, the hero set, artefacts and the resources the battle needs.
        /// </summary>
        public delegate void PreparedForBattleAction(
            BattleTopology topology,
            BattleTopology.PlayerRole playerRole,
            IMissionInfo missionInfo,
            IMapData mapData,
            Descriptions descriptions,
            PlayerDataSet heroSet,
            ArtefactsDescriptions artefactsDescriptions,
            ResourcesList requiredResources);

        /// <summary>
        /// The order of these members matters: the State setter compares them, so a later member
        /// means a later phase.
        /// </summary>
        protected enum TransportState {
            Constructed,
            Connecting,
            Connected,
            BeforeBattle,
            InBattle,
            AfterBattle,
            Disconnected
        }

        public event PreparedForBattleAction PreparedForBattle;

        public event Action<BattleTopology.PlayerRole, int> LoadingProgressRefreshed;

        public event Action<IBattle> BattleStarted;

        public event Action<BattleResult> BattleFinished;

        public event Action<string, CloseReason> Disconnected;

        public abstract int GetLoadingProgress(BattleTopology.PlayerRole role);
        public abstract void UpdateLoadingProgress(int progress);
        public abstract INetworkStatData NetworkStatistics { get; }

        public abstract bool Connect(out string error);

        public abstract NetworkQualitySimulationManager CreateQualitySimulationManager();

        public abstract void ReadyForBattle();

        public abstract void Service(ServiceType type);

        protected abstract void LogicTick(DeltaTime dTime);

        protected abstract void VisualTick(DeltaTime dTime);

        public abstract void SetDashboard(IDashboard dashboard);

        private TransportState mState;

        /// <summary>
        /// Setting the current value again is a silent no-op. Any other change must not go back in
        /// the declared order, so InBattle -&gt; AfterBattle passes the assertion while InBattle
        /// -&gt; BeforeBattle fails it. Every real change is logged.
        /// </summary>
        protected TransportState State {
            get {
                return mState;
            }
            set {
                if (mState == value)
                    return;

                Diagnostics.Assert(mState <= value);

                Log.d("BattleNetwork: Change state {0} -> {1}", mState, value);
                mState = value;
            }
        }

        /// <summary>
        /// With reinitContext true (the default), PrepareForReuse runs on each singleton that
        /// SingletonsManager enumerates, and only then does the subclass's OnDestroy run. Passing
        /// false skips the reset and only calls OnDestroy.
        /// </summary>
        public void Destroy(bool reinitContext = true) {
            if (reinitContext)
            {
                foreach(var singleton in SingletonsManager.Enumerate())
                {
                    singleton.PrepareForReuse();
                }
            }
            OnDestroy();
        }

        /// <summary>
        /// Logic ticks reach the subclass only while InBattle; in every other state they are
        /// dropped.
        /// </summary>
        public void BattleLogicTick(DeltaTime dTime) {
            if(State == TransportState.InBattle) {
                // The tick length must divide 100 ms evenly. A 20 ms tick gives 100 % 20 = 0 and
                // passes, while a 30 ms tick leaves 10 and fails.
                Diagnostics.Assert(100 % dTime.MilliSeconds == 0, "Chunk 0.1 second is not multiple by tick length. Check fixedUpdate delta time");
                LogicTick(dTime);
            }
        }

        /// <summary>
        /// Like BattleLogicTick, this forwards only while InBattle, but it places no rule on the
        /// tick length.
        /// </summary>
        public void BattleVisualTick(DeltaTime dTime)
        {
            if(State == TransportState.InBattle) {
                VisualTick(dTime);
            }
        }

        protected void OnPreparedForBattle(BattleTopology topology,
            BattleTopology.PlayerRole clientRole,
            IMissionInfo missionInfo,
            IMapData mapData,
            Descriptions descriptions,
            PlayerDataSet playerHeroSet,
            ArtefactsDescriptions artefactsDescriptions,
            ResourcesList requiredResources) {
            // The delegate is copied first, so a handler removed between the null check and the
            // call cannot leave a null to invoke. The other On* helpers below use the same
            // pattern.
            var handler = PreparedForBattle;
            if (handler != null)
                handler(topology, clientRole, missionInfo, mapData, descriptions, playerHeroSet, artefactsDescriptions, requiredResources);
        }

        protected void OnLoadingProgressRefreshed(BattleTopology.PlayerRole arg1, int arg2) {
            var handler = LoadingProgressRefreshed;
            if (handler != null)
                handler(arg1, arg2);
        }

        protected void OnBattleStarted(IBattle obj) {
            var handler = BattleStarted;
            if (handler != null)
                handler(obj);
        }

        protected void OnBattleFinished(BattleResult result) {
            var handler = BattleFinished;
            if (handler != null)
                handler(result);
        }

        protected void OnDisconnected(string obj, CloseReason reason) {
            var handler = Disconnected;
            if (handler != null)
                handler(obj, reason);
        }

        /// <summary>
        /// The hero file is always loaded and added first, and the file at path is merged into the
        /// same result after it. The caller gets one Descriptions holding both unit sets.
        /// </summary>
        public static Descriptions LoadDescriptions(string path) {
            Descriptions fullResult = new Descriptions();

            Descriptions hero = ResourceSystem.Instance.LoadUnitsDescriptions("Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/HeroDescriptions.bytes");
            fullResult.AddDescriptions(
                "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/HeroDescriptions.bytes",
                hero.UnitDescriptions,
                true);

            Descriptions loaded = ResourceSystem.Instance.LoadUnitsDescriptions(path);

            fullResult.AddDescriptions(path, loaded.UnitDescriptions, true);
            return fullResult;
        }

        protected abstract void OnDestroy();
    }

    /// <summary>
    /// Implements every IBattleEventListener member as an empty body. It can be passed wherever a
    /// listener is required but nothing should respond to battle events.
    /// </summary>
    public class VoidBattleEventListener : IBattleEventListener {
        void IBattleEventListener.ConnectToBattle(IUntrustedWorldCtl world) {
        }

        void IBattleEventListener.OnUpdateStatistics(StatisticsSummary statistics) {
        }

        void IBattleEventListener.UpdateControlledUnitSet(List<ID<IEntity>> unitSet) {
        }

        void IBattleEventListener.ChangeControlledUnit(ID<IEntity> controlledUnit) {
        }

        void IBattleEventListener.UpdateUserInputHandler(IUserInputHandler handler) {
        }

        void IBattleEventListener.AddUnit(IUnit unit) {
        }

        void IBattleEventListener.RemoveUnit(ID<IEntity> id) {
        }

        void IBattleEventListener.AddFX(IUnit unit, IVisualObject visual) {
        }

        void IBattleEventListener.UpdateFX(IUnit unit, IVisualObject visual) {
        }

        void IBattleEventListener.RemoveFX(IUnit unit, ID<IVisualObject> id) {
        }

        void IBattleEventListener.AddDispatch(IDispatch dispatch) {
        }

        void IBattleEventListener.RemoveDispatch(ID<IEntity> id) {
        }

        void IBattleEventListener.ExecuteBlueprint<TBlueprint>(Untrusted.IBluePrintMessageWrapper<TBlueprint> blueprint) {
        }

        void IBattleEventListener.RefreshAbilitySet(IUnit unit, Shared.Battle.Components.IAbilitySetComponent component) {
        }

        void IBattleEventListener.RefreshDispatchProgress(IDispatch dispatch, Shared.Battle.Components.IDispatchProgressComponent component) {
        }

        void IBattleEventListener.RefreshPosition(IEntity entity, Shared.Battle.Components.IPositionComponent component) {
        }

        void IBattleEventListener.RefreshHealth(IUnit unit, Shared.Battle.Components.IUnitHealthComponent component) {
        }

        void IBattleEventListener.RefreshSpeed(IUnit unit, Shared.Battle.Components.IUnitSpeedComponent component) {
        }

        void IBattleEventListener.RefreshModel(IUnit unit, Shared.Battle.Components.IUnitModelComponent component) {
        }

        void IBattleEventListener.RefreshAnimationState(IUnit unit, Shared.Battle.Components.IUnitAnimationStateComponent component) {
        }

        void IBattleEventListener.RefreshParamSet(IUnit unit, Shared.Battle.Components.IUnitParamSetComponent component) {
        }

        void IBattleEventListener.RefreshClassType(IUnit unit, Shared.Battle.Components.IUnitClassTypeComponent component) {
        }

        void IBattleEventListener.RefreshTower(IUnit tower, Shared.Battle.Components.IAggroComponent component) {
        }

        void IBattleEventListener.RefreshAutoAim(IUnit unit, Shared.Battle.Components.IAutoattackAimComponent component) {
        }

        void IBattleEventListener.RefreshEquipment(IUnit unit, IUnitEquipment component) {
        }

        void IBattleEventListener.OnPreparedForBattle(BattleDescription description) {
        }
    }
}
