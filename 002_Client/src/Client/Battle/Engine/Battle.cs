/*
 * Part of Shared.Battle.Common: a battle as a side runs it. AnyBattle runs one logic tick per
 * Tick: it advances the tick (SharedData: tick id and time, the shared entity data, the world's
 * movement, statistics and respawn times), then the steps of the trusted logic (the server's
 * simulation) and the untrusted logic (the client's side) in the order ISupportProfile lists them,
 * each timed for OnProfiled. On a client the trusted logic is TrustedLogicRemote: the simulation
 * runs on the battle server, whose results come in its logic ticks to the untrusted logic.
 * Also: ResourcesUsageCollector (what a logic loaded), VoidEntityEventListener (a listener that
 * ignores every component change) and DummyDashboard (a dashboard that records nothing).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Shared.CommonData;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        /// <summary>
        /// The client's side of a battle, step by step.
        /// </summary>
        protected abstract class IUntrustedLogic
        {
            /// <summary>
            /// Applies the server's ticks received since the last call.
            /// </summary>
            public abstract void SyncFromServer();

            /// <summary>
            /// Lets the strategies of the units make their commands.
            /// </summary>
            public abstract void ProcessStrategies();

            /// <summary>
            /// Sends the tick's commands to the server.
            /// </summary>
            public abstract void SendCommands();

            public abstract void DestroyEntities();

            /// <summary>
            /// Tells the client's listener what changed in the tick.
            /// </summary>
            public abstract void NotifyEnvironment();

            /// <summary>
            /// Moves the view on by a frame.
            /// </summary>
            public abstract void PrepareInterpolation(DeltaTime dTime);

            public abstract void Destroy();

            public abstract IWorldView World { get; }
        }

        /// <summary>
        /// The authoritative side of a battle, step by step.
        /// </summary>
        protected abstract class ITrustedLogic
        {
            public abstract void ProcessBattleScript();
            public abstract void ProcessAbilities();
            public abstract void CollectCommands();
            public abstract void ProcessStrategies();
            public abstract void ProcessCommands();
            public abstract void DestroyEntities();
            public abstract void PostProcessBattleScript();
            public abstract void ProcessStatistics();
            public abstract void SendSyncWorld();
            public abstract void ResetEvents();
            public abstract void ProcessCheats();
            public abstract void Destroy();
            public abstract ResourcesUsageCollector CollectResourceUsage();
        }

        /// <summary>
        /// The trusted side as a client has it: the battle server. Each step is the server's, so
        /// nothing runs here; what it decides arrives in the server's logic ticks.
        /// </summary>
        protected sealed class TrustedLogicRemote : ITrustedLogic
        {
            public TrustedLogicRemote()
            {
            }

            public override void ProcessBattleScript() { }
            public override void ProcessAbilities() { }
            public override void CollectCommands() { }
            public override void ProcessStrategies() { }
            public override void ProcessCommands() { }
            public override void DestroyEntities() { }
            public override void PostProcessBattleScript() { }
            public override void ProcessStatistics() { }
            public override void SendSyncWorld() { }
            public override void ResetEvents() { }
            public override void ProcessCheats() { }
            public override void Destroy() { }

            /// <summary>
            /// The remote logic loads nothing here: an empty collector.
            /// </summary>
            public override ResourcesUsageCollector CollectResourceUsage()
            {
                return new ResourcesUsageCollector();
            }
        }

        /// <summary>
        /// The resources a logic used.
        /// </summary>
        public class ResourcesUsageCollector
        {
            private readonly HashSet<ResourceID> mResources = new HashSet<ResourceID>();

            public ResourcesUsageCollector()
            {
            }

            public void Add(ResourceID resource)
            {
                mResources.Add(resource);
            }

            public IEnumerable<ResourceID> Resources
            {
                get { return mResources; }
            }
        }

        /// <summary>
        /// What both logics of a battle share.
        /// </summary>
        protected class SharedData
        {
            public readonly EntityDomain.UnitRepositorySource mUnits = new EntityDomain.UnitRepositorySource();
            public readonly EntityDomain.DispatchRepositorySource mDispatches = new EntityDomain.DispatchRepositorySource();
            public readonly BattleTopology mBattleTopology;
            public readonly IRandomShared mRandom;
            public readonly StatisticsSummary mStatSummary = new StatisticsSummary();

            /// <summary>
            /// The tick being run and its span of battle time.
            /// </summary>
            public ID<LogicTick> mTickId = ID<LogicTick>.DeserializeFrom(0);
            public TimeSpan mTickTime = new TimeSpan(Time.Zero, DeltaTime.Zero);

            public IDashboard mDashboard = new DummyDashboard();
            public bool mPauseAllStrategies;
            public bool mBattleFinished;

            private readonly IMapData mMapData;
            private readonly Movement mMovement;
            private readonly UnitRespawnTimes mRespawnTimes = new UnitRespawnTimes();
            private IWorldView mWorld;

            public SharedData(BattleTopology battleTopology, IMapData mapData, IRandomShared random)
            {
                mBattleTopology = battleTopology;
                mMapData = mapData;
                mRandom = random;
                mMovement = new Movement();
                mStatSummary.ConstructTeamsStatictics(battleTopology);
            }

            public IMapData MapData
            {
                get { return mMapData; }
            }

            public IMovement Movement
            {
                get { return mMovement; }
            }

            public UnitRespawnTimes RespawnTimes
            {
                get { return mRespawnTimes; }
            }

            public IWorldView World
            {
                get { return mWorld; }
            }

            public void SetWorld(IWorldView world)
            {
                mWorld = world;
            }

            /// <summary>
            /// Reports and clears the changes made to entities outside the server's chunks (by a
            /// trusted logic in this program); a client's changes all come in chunks, which report
            /// themselves as they are applied.
            /// </summary>
            public void RefreshEntities()
            {
                foreach (var unit in mUnits.All)
                    RefreshEntity(unit);
                foreach (var dispatch in mDispatches.All)
                    RefreshEntity(dispatch);
            }

            private static void RefreshEntity(EntityData data)
            {
                foreach (var component in data.ChangeableComponents.Components)
                {
                    if (component.IsChanged)
                    {
                        data.ChangeableComponents.ProcessChangedComponents();
                        data.ChangeableComponents.ClearChangedComponents();
                        return;
                    }
                }
            }

            public void Destroy()
            {
                mDispatches.ClearAll();
                mUnits.ClearAll();
                mWorld = null;
            }
        }

        /// <summary>
        /// A battle: the logic tick over both logics.
        /// </summary>
        protected abstract class AnyBattle : ISupportProfile
        {
            protected SharedData mSharedData;
            protected ITrustedLogic mTrustedLogic;
            protected IUntrustedLogic mUntrustedLogic;

            private IWorldView mWorld;
            private readonly Stopwatch mProfileTimer = new Stopwatch();

            protected AnyBattle()
            {
            }

            public IWorldView World
            {
                get { return mWorld; }
            }

            protected void SetWorld(IWorldView world)
            {
                mWorld = world;
            }

            public bool IsFinished
            {
                get { return mSharedData != null && mSharedData.mBattleFinished; }
            }

            /// <summary>
            /// Runs one logic tick of length dTime, which follows the previous tick.
            /// </summary>
            public void Tick(DeltaTime dTime)
            {
                mSharedData.mTickId = mSharedData.mTickId + 1;
                mSharedData.mTickTime = new TimeSpan(mSharedData.mTickTime.End, dTime);

                ISupportProfile steps = this;
                steps.BeginProfile();
                Profile("Trusted_ProcessBattleScript", steps.Trusted_ProcessBattleScript);
                Profile("Untrusted_SyncFromServer", steps.Untrusted_SyncFromServer);
                Profile("Trusted_ProcessAbilities", steps.Trusted_ProcessAbilities);
                Profile("Trusted_CollectCommands", steps.Trusted_CollectCommands);
                Profile("Untrusted_ProcessStrategies", steps.Untrusted_ProcessStrategies);
                Profile("Trusted_ProcessStrategies", steps.Trusted_ProcessStrategies);
                Profile("Untrusted_SendCommands", steps.Untrusted_SendCommands);
                Profile("Trusted_ProcessCommands", steps.Trusted_ProcessCommands);
                Profile("Global_RefreshEntities", steps.Global_RefreshEntities);
                Profile("Untrusted_DestroyEntities", steps.Untrusted_DestroyEntities);
                Profile("Trusted_DestroyEntities", steps.Trusted_DestroyEntities);
                Profile("Trusted_PostProcessBattleScript", steps.Trusted_PostProcessBattleScript);
                Profile("Trusted_ProcessStatistics", steps.Trusted_ProcessStatistics);
                Profile("Trusted_SendSyncWorld", steps.Trusted_SendSyncWorld);
                Profile("Trusted_ResetEvents", steps.Trusted_ResetEvents);
                Profile("Untrusted_NotifyEnvironment", steps.Untrusted_NotifyEnvironment);
                Profile("Trusted_ProcessCheats", steps.Trusted_ProcessCheats);
                steps.EndProfile();

                OnTick();
            }

            private void Profile(string canonicalName, Action step)
            {
                mProfileTimer.Reset();
                mProfileTimer.Start();
                step();
                mProfileTimer.Stop();
                OnProfiled(canonicalName, mProfileTimer.Elapsed.TotalMilliseconds);
            }

            /// <summary>
            /// How long a step of the tick took, in milliseconds.
            /// </summary>
            protected virtual void OnProfiled(string canonicalName, double dTime)
            {
            }

            /// <summary>
            /// Called at the end of every tick.
            /// </summary>
            protected virtual void OnTick()
            {
            }

            void ISupportProfile.Trusted_ProcessBattleScript() { mTrustedLogic.ProcessBattleScript(); }
            void ISupportProfile.Untrusted_SyncFromServer() { mUntrustedLogic.SyncFromServer(); }
            void ISupportProfile.Trusted_ProcessAbilities() { mTrustedLogic.ProcessAbilities(); }
            void ISupportProfile.Trusted_CollectCommands() { mTrustedLogic.CollectCommands(); }
            void ISupportProfile.Untrusted_ProcessStrategies() { mUntrustedLogic.ProcessStrategies(); }
            void ISupportProfile.Trusted_ProcessStrategies() { mTrustedLogic.ProcessStrategies(); }
            void ISupportProfile.Untrusted_SendCommands() { mUntrustedLogic.SendCommands(); }
            void ISupportProfile.Trusted_ProcessCommands() { mTrustedLogic.ProcessCommands(); }
            void ISupportProfile.Global_RefreshEntities() { mSharedData.RefreshEntities(); }
            void ISupportProfile.Untrusted_DestroyEntities() { mUntrustedLogic.DestroyEntities(); }
            void ISupportProfile.Trusted_DestroyEntities() { mTrustedLogic.DestroyEntities(); }
            void ISupportProfile.Trusted_PostProcessBattleScript() { mTrustedLogic.PostProcessBattleScript(); }
            void ISupportProfile.Trusted_ProcessStatistics() { mTrustedLogic.ProcessStatistics(); }
            void ISupportProfile.Trusted_SendSyncWorld() { mTrustedLogic.SendSyncWorld(); }
            void ISupportProfile.Trusted_ResetEvents() { mTrustedLogic.ResetEvents(); }
            void ISupportProfile.Untrusted_NotifyEnvironment() { mUntrustedLogic.NotifyEnvironment(); }
            void ISupportProfile.Trusted_ProcessCheats() { mTrustedLogic.ProcessCheats(); }
            void ISupportProfile.BeginProfile() { }
            void ISupportProfile.EndProfile() { }
        }

        /// <summary>
        /// A listener for entities no one watches.
        /// </summary>
        protected sealed class VoidEntityEventListener : IEntityEventListener
        {
            public static readonly VoidEntityEventListener Instance = new VoidEntityEventListener();

            private VoidEntityEventListener()
            {
            }

            void IEntityEventListener.RefreshComponent(IEntityCoreComponent component) { }
            void IEntityEventListener.RefreshComponent(IRegularPositionComponent component) { }
            void IEntityEventListener.RefreshComponent(IDispatchPositionComponent component) { }
            void IEntityEventListener.RefreshComponent(Components.IAbilitySetComponent component) { }
            void IEntityEventListener.RefreshComponent(IDispatchProgressComponent component) { }
            void IEntityEventListener.RefreshComponent(IVisualObjectSetComponent component) { }
            void IEntityEventListener.RefreshComponent(Components.IUnitHealthComponent component) { }
            void IEntityEventListener.RefreshComponent(IUnitSpeedComponent component) { }
            void IEntityEventListener.RefreshComponent(IUnitModelComponent component) { }
            void IEntityEventListener.RefreshComponent(IUnitAnimationStateComponent component) { }
            void IEntityEventListener.RefreshComponent(Components.IUnitParamSetComponent component) { }
            void IEntityEventListener.RefreshComponent(Components.IUnitClassTypeComponent component) { }
            void IEntityEventListener.RefreshComponent(Components.IAggroComponent component) { }
            void IEntityEventListener.RefreshComponent(Components.IAutoattackAimComponent component) { }
            void IEntityEventListener.RefreshComponent(IUnitEquipmentComponent component) { }
            void IEntityEventListener.RefreshComponent(IUnitPingComponent component) { }
        }
    }

    /// <summary>
    /// A dashboard that records nothing.
    /// </summary>
    public class DummyDashboard : IDashboard
    {
        private sealed class DummyEvent : IDashboardEvent
        {
            public float TimeSliceEnd { get; set; }
            public void AddEvent(float time) { }
            public void AddEventNow() { }
            public void AddEventNow(int count) { }
        }

        private readonly DummyEvent mEvent = new DummyEvent();

        public DummyDashboard()
        {
        }

        public void SetParam(string name, int value) { }
        public void AvgParam(string name, int value) { }
        public void MinMaxParam(string name, float value) { }
        public void IncParam(string name, int value) { }

        public IDashboardEvent Event(string name)
        {
            return mEvent;
        }
    }
}
