namespace Shared.Battle
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Geom2d;

    using Geom3d;

    using static Log;

    using Protocol;

    using Shared.BinarySerializer;
    using Shared.Battle.Components;
    using Shared.Battle.LogicMessages;
    using Shared.Battle.ObjectSelectors;
    using Shared.Constants;
    using Shared.CommonData;

    using Vector3 = Geom3d.Vector3;
    using TimeSpan = Shared.TimeSpan;

    public abstract partial class Common : Shared.Common
    {
        protected interface ICommand : BinarySerializer.IDataStruct
        {
            /// <summary>
            /// Indicates whether current command valid. (means that command was correctly deserialized, check CRC)
            /// </summary>
            bool IsValid { get; }

            /// <summary>
            /// Indicates whether command deserialized on side of command destination(TRUE) or on other side(FALSE)
            /// </summary>
            bool IsTrusted { get; }

            /// <summary>
            /// Command type.
            /// </summary>
            Command.CommandType Type { get; }

            /// <summary>
            /// Target of command. 
            /// </summary>
            ID<IEntity> Target { get; }

            /// <summary>
            /// Timespan of command active time. Can be zero, if it's not mandatory. 
            /// </summary>
            TimeSpan Period { get; }

            /// <summary>
            /// Gets type specific command data.
            /// </summary>
            /// <typeparam name="T">Type specific command data type.</typeparam>
            /// <returns>Type specific command data</returns>
            T GetCore<T>() where T : class, ICommand;

            /// <summary>
            /// Initializes adapter by command root. (Not installed commands will have no action)
            /// </summary>
            /// <param name="root">Command root.</param>
            void Init(ICommandRoot root);

            /// <summary>
            /// Advances logic time. Affects only currently acting command. (This method does nothing for other, not acting commands)
            /// </summary>
            /// <param name="dTime">Time delta to advance.</param>
            void ShiftTime(DeltaTime dTime);
        }

        protected interface ICommandQueue : ICommandQueueReader
        {
            /// <summary>
            /// Pushes command to a queue
            /// </summary>
            /// <param name="cmd">command</param>
            void Push(ICommand cmd);

            /// <summary>
            /// Sorts items in queue by order fo execution. (First item will be selected as a first one, last - as last)
            /// </summary>
            void Sort();
        }

        protected interface ICommandQueueReader
        {
            /// <summary>
            /// Pops all items from queue for execution.
            /// </summary>
            /// <returns>List of commands in order of execution.</returns>
            IEnumerable<ICommand> PopAll();

            /// <summary>
            /// Enumerates all commands in queue. (Queue will be unchanged)
            /// </summary>
            /// <returns>All commands in queue.</returns>
            IEnumerable<ICommand> ShowAll();

            /// <summary>
            /// Sereializes all commands in queue.
            /// </summary>
            /// <returns>Array of serialized commands.</returns>
            IDataStruct[] Serialize();
        }

        protected interface ICommandRoot
        {
            /// <summary>
            /// Command ID source. (Every new Pushed command will be automatically associated with this ID)
            /// </summary>
            IDSource<ICommand> IDSource { get; }

            /// <summary>
            /// Command offset. (Used for time normalization)
            /// </summary>
            DeltaTime Offset { get; }
        }

        protected interface ICommandSet : ICommandQueueReader, ICommandQueue, ICommandRoot
        {
            /// <summary>
            /// Prepares commands before execution.
            /// </summary>
            /// <param name="world">World.</param>
            void Prepare(IWorldView world);
        }

        public interface ICompiledFunctionData: BinarySerializer.IDataStruct
        {
            ByteArray GetBytes();
        }

        /// <summary>
        /// Logic entity component interface.
        /// </summary>
        /// <typeparam name="IOwner">Owner type.</typeparam>
        protected interface IComponent<out IOwner> where IOwner : IEntityData
        {
            /// <summary>
            /// Component's owner.
            /// </summary>
            IOwner Owner { get; }
        }

        protected interface IContiniousFixedTargetTDispatchSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData, IFixedTargetTDispatchSData, ILogicTDispatchSData, ITDispatchSData
        {
            bool LiveByTrajectory { get; }
            AlgorithmID LifeTime { get; }

            AlgorithmID TickTime { get; }

            AlgorithmID TickTimeStartOffset { get; }

            IEnumerable<AlgorithmID> TickActionsList { get; }
        }

        [System.Runtime.InteropServices.Guid("8823A6E9-D0A8-4FF8-80B7-F29281C50080")]
        protected interface IContiniousMultiTargetTDispatchSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData, ILogicTDispatchSData, IMultiTargetTDispatchSData, ITDispatchSData
        {
            bool LiveByTrajectory { get; }

            AlgorithmID LifeTime { get; }

            AlgorithmID TickTime { get; }

            AlgorithmID TickTimeStartOffset { get; }

            IEnumerable<AlgorithmID> TickActionsList { get; }

            IEnumerable<AlgorithmID> TargetLostActionsList { get; }
            
            bool UseReEnterTargets { get; }

            bool LostTargetsOnTerminate { get; }

            bool TickOnlyForTargets { get; }
        }

        protected interface IContinuousImplactHolderSData : BinarySerializer.IDataStruct, IImpactHolderSData, IStaticData
        {
            AlgorithmID ImpactActiveTime { get; }

            AlgorithmID ImpactPeriod { get; }
        }

        protected interface IControllerSlaveStrategySData : BinarySerializer.IDataStruct, IBehaviourStrategySData, IImpactSData, IStaticData
        {
            float Distance { get; }

            bool IgnoreUnitSize { get; }
        }

        protected interface IDDataCopySData : BinarySerializer.IDataStruct, IStaticData
        {
            int DataStreamId { get; }
        }

        protected interface IDDataRegistrator
        {
            /// <summary>
            /// Gets a value indicating whether is editor.
            /// </summary>
            bool IsEditor { get; }

            /// <summary>
            /// Appends the specified d data.
            /// </summary>
            /// <typeparam name="TDData">The type of the d data.</typeparam>
            /// <param name="dData">The d data.</param>
            void Append<TDData>(TDData dData)
                where TDData : IDynamicData;

            /// <summary>
            /// Sets the d data restriction.
            /// </summary>
            /// <param name="guid">The GUID.</param>
            /// <param name="restrictions">The restrictions.</param>
            void SetDDataRestriction(string guid, int restrictions);
        }

        protected interface IDamageModifyParams
        {
            DamageModifyType DamageType { get; }

            AbilityAffection Affection { get; }

            UnitClassValue ClassMask { get; }

            bool FromCasterOnly { get; }
        }

        protected interface IDamageModifySData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            IDamageModifyParams ModifyParams { get; }

            InfluenceType Influence { get; }

            bool IsPercent { get; }

            ID<ICompiledFunctionData> ValueFunctionId { get; }

            float ModifyValueByStatusStack { get; }
        }

        protected interface IDataReader
        {
            ByteArray Data(out int startPos, out int count);

            DataReader Reader { get; }

            bool IsFullMode { get; }

            string DbgDataName { get; }
        }

        protected interface IDataWriter
        {
            void SetWriteMode(bool fullData, string dbgDataName);
            DataWriter Writer { get; }
        }

        protected interface IDirectionForceFieldSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            AlgorithmID Direction { get; }

            AlgorithmID Velocity { get; }
        }

        /// <summary>
        /// Dispatch data.
        /// </summary>
        protected interface IDispatchData : IEntityData
        {
            /// <summary>
            /// Dispatch representation to trusted part.
            /// </summary>
            IDispatch TrustedOwner { get; }

            /// <summary>
            /// Dispatch representation to untrusted part.
            /// </summary>
            IDispatch UntrustedOwner { get; }
        }

        public interface IDispatchDataProviderStatic
        {
            ResourceID EffectId { get; }
            UniversalTarget From { get; }

            UniversalTarget To { get; }
        }

        protected interface IDispatchProgressComponent : IComponent<IDispatchData>, Components.IDispatchProgressComponent
        {
            float ProgressDelta { get; }

            float GetProgress(float t);
        }

        protected interface IDispatchRepositorySource : IEntityRepositorySource<IDispatchData>
        {
            void Construct(ID<IEntity> id, IDispatchDataProviderStatic data, Time creationTime, IWorld world);
        }

        /// <summary>
        /// Represents dispatch effects data.
        /// </summary>
        public interface IDispatchResData : BinarySerializer.IDataStruct, IResourceData
        {
            /// <summary>
            /// Identifier of prefab.
            /// </summary>
            ushort PrefabId { get; }

            AnchorType ToAnchor { get; }

            Vector3 ToLocalRotation { get; }

            Vector3 ToLocalPosition { get; }

            AnchorType FromAnchor { get; }

            Vector3 FromLocalRotation { get; }

            Vector3 FromLocalPosition { get; }

            Vector3 LocalScale { get; }

            /// <summary>
            /// Flag indicating whether ignoring X rotation.
            /// </summary>
            bool IgnoreRotationX { get; }

            /// <summary>
            /// Flag indicating whether ignoring Y rotation.
            /// </summary>
            bool IgnoreRotationY { get; }

            /// <summary>
            /// Flag indicating whether ignoring Z rotation.
            /// </summary>
            bool IgnoreRotationZ { get; }

            /// <summary>
            /// Gets the offset from camera.
            /// </summary>
            float CameraZOffset { get; }

            /// <summary>
            /// Gets the fade out duration.
            /// </summary>
            float FadeOutDuration { get; }

            bool LookAtTarget { get; }

            bool IsParabolic { get; }

            bool EndHeigtSameAsStartHeigt { get; }

            float ParabolaHeight { get; }
        }

        protected interface IDispellSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            IStatusCheckParams StatusParams { get; }
        }

        protected interface IDistanceSData : BinarySerializer.IDataStruct, IPredicate1SData, IPredicate2SData, IPredicateSData, IStaticData
        {
            CompareOperation Operation { get; }

            float Value { get; }
        }

        protected interface IDoublePredicateSData : BinarySerializer.IDataStruct, IPredicateSData, ISinglePredicateSData, IStaticData
        {
            AlgorithmID Predicate2 { get; }
        }

        /// <summary>
        /// Dynamic data interface.
        /// </summary>
        [System.Runtime.InteropServices.Guid("76D0DFC2-58D4-4CC0-8978-A0FD263DF19C")]
        public interface IDynamicData
        {
            /// <summary>
            /// Duplicates dynamic data element.
            /// </summary>
            /// <returns>Copy of dynamic data element.</returns>
            IDynamicData Clone();
        }

        protected interface IEntityCoreComponent : IChangeableComponent, IComponent<IEntityData>, IChangeableComponent<IEntityData>
        {
            bool IsReadyForDestroy { get; }
        }

        /// <summary>
        /// Logic entity interface.
        /// </summary>
        protected interface IEntityData
        {
            /// <summary>
            /// Entity ID.
            /// </summary>
            ID<IEntity> Id { get; }

            /// <summary>
            /// Entity movement ID.
            /// </summary>
            ID<IMovementUser> CollisionCacheId { get; }

            /// <summary>
            /// Sets component event listener.
            /// </summary>
            /// <param name="eventListener">Component event listener.</param>
            void SetComponentEventListener(IEntityEventListener eventListener);

            /// <summary>
            /// Serializes entity static data.
            /// </summary>
            /// <returns>Entity static data.</returns>
            LogicMessage SerializeStaticData();

            /// <summary>
            /// Player owner of the entity
            /// </summary>
            BattleTopology.PlayerRole ControlledBy { get; }

            IChangeableComponentManager ChangeableComponentManager { get; }

            /// <summary>
            /// Trusted part of entity.
            /// </summary>
            IEntity TrustedOwner { get; }

            /// <summary>
            /// Non trusted part of entity.
            /// </summary>
            IEntity UntrustedOwner { get; }
        }

        protected interface IEntityEnumerator<TEntity>
        {
            ListEnumerable<TEntity> All { get; }
            TEntity Find(ID<IEntity> id);
        }

        protected interface IEntityEventListener
        {
            /// <summary>
            /// Called when core component needs refreshing.
            /// </summary>
            /// <param name="component">Core component.</param>
            void RefreshComponent(IEntityCoreComponent component);

            /// <summary>
            /// Called when position component needs refreshing.
            /// </summary>
            /// <param name="component">Position component.</param>
            void RefreshComponent(IRegularPositionComponent component);

            /// <summary>
            /// Called when position component needs refreshing.
            /// </summary>
            /// <param name="component">Position component.</param>
            void RefreshComponent(IDispatchPositionComponent component);

            /// <summary>
            /// Called when ability components needs refreshing.
            /// </summary>
            /// <param name="component">Ability set component.</param>
            void RefreshComponent(IAbilitySetComponent component);

            /// <summary>
            /// Called when progress component need refreshing 
            /// </summary>
            /// <param name="component">Dispatch progress component</param>
            void RefreshComponent(IDispatchProgressComponent component);

            /// <summary>
            /// Called when any unit visaul object is added or deleted 
            /// </summary>
            /// <param name="component">Component</param>
            void RefreshComponent(IVisualObjectSetComponent component);

            /// <summary>
            /// Called when unit health was changed.
            /// </summary>
            /// <param name="component">Health component.</param>
            void RefreshComponent(IUnitHealthComponent component);

            /// <summary>
            /// Called when unit speed has changed.
            /// </summary>
            /// <param name="component">Speed component.</param>
            void RefreshComponent(IUnitSpeedComponent component);

            /// <summary>
            /// Called when unit model has changed.
            /// </summary>
            /// <param name="component">Model component.</param>
            void RefreshComponent(IUnitModelComponent component);

            /// <summary>
            /// Called when unit animation state was changed.
            /// </summary>
            /// <param name="component">State component.</param>
            void RefreshComponent(IUnitAnimationStateComponent component);

            /// <summary>
            /// Called when unit parameters has changed.
            /// </summary>
            /// <param name="component">Parameters component.</param>
            void RefreshComponent(IUnitParamSetComponent component);

            /// <summary>
            /// Called when unit class type was changed
            /// </summary>
            /// <param name="component">Class type component.</param>
            void RefreshComponent(IUnitClassTypeComponent component);

            /// <summary>
            /// Called when unit aggro mode changes.
            /// </summary>
            /// <param name="component">Aggro component.</param>
            void RefreshComponent(IAggroComponent component);

            /// <summary>
            /// Called when unit autoattack aim mode changes.
            /// </summary>
            /// <param name="component">Aggro component.</param>
            void RefreshComponent(IAutoattackAimComponent component);

            /// <summary>
            /// Called when unit equipment levels have changed.
            /// </summary>
            /// <param name="component">Equipment component.</param>
            void RefreshComponent(IUnitEquipmentComponent component);

            /// <summary>
            /// Called when a unit's ping state has changed.
            /// </summary>
            /// <param name="component">Ping component.</param>
            void RefreshComponent(IUnitPingComponent component);
        }

        protected interface IEntityImpl : IEntity
        {
            IEntityData Data { get; }
            IEntityCoreComponent CoreComponent { get; }
            IEntityTimeComponent TimeComponent { get; }
            IEntityRoleComponent RoleComponent { get; }

            IChangeableComponentManager ChangeableComponents { get; }

            void Tick();
            void PushData(EntityUpdateMessage.UpdateMode updateMode, DeltaTime chunkLength, ByteArray data);
            void PrepareForDestroy();
            void Destroy();

            bool IsReadyToDestroy { get; }
        }

        protected interface IEntityRepository
        {
            /// <summary>
            /// Clears all items.
            /// </summary>
            void ClearAll();

            /// <summary>
            /// Clears only destroyed items. 
            /// </summary>
            /// <param name="removeSource">Removes entity repository source if necessary.</param>
            void ClearDestroyed(bool removeSource);

            /// <summary>
            /// Gets count of stored entities.
            /// </summary>
            /// <returns>Count.</returns>
            int Count();
        }

        protected interface IEntityRepositorySource<ITEntityData> where ITEntityData : IEntityData
        {
            /// <summary>
            /// Callback when new entity is added
            /// </summary>
            event Action<ITEntityData> OnAdded;

            /// <summary>
            /// Callback before entity removed.
            /// </summary>
            event Action<ITEntityData> OnBeforeRemove;
            
            void Remove(ID<IEntity> id);

            void ClearAll();

            /// <summary>
            /// Finds entity by id for reading.
            /// </summary>
            /// <param name="id">Id of entity.</param>
            /// <returns>Readonly entity.</returns>
            ITEntityData FindData(ID<IEntity> id);
        }

        /// <summary>
        /// Entity role.
        /// </summary>
        protected interface IEntityRoleComponent
        {
            /// <summary>
            /// Role.
            /// </summary>
            BattleTopology.PlayerRole Role { get; }
        }

        /// <summary>
        /// Entity time component.
        /// </summary>
        protected interface IEntityTimeComponent
        {
            /// <summary>
            /// Synchronized Time.
            /// </summary>
            Time Time { get; }

            void Advance(Time time);

            /// <summary>
            /// Almost Time + min(CommandTime; TickTime).
            /// 
            /// When we simulate movement we need to know
            /// how far ahead the client could guess about server movement on any tick.
            /// This is because we need to make sure that position at a given time was calculated
            /// only once, no matter how many times socket packets were handled. So we allow server
            /// to predict smth up to TickTime\CommandTime.
            /// </summary>
            TimeSpan MovePossibleTime { get; }

            TimeSpan CurTimeChunk { get; }

            /// <summary>
            /// Should be called in the very end of tick processing block.
            /// </summary>
            void FinalizeChunk();
        }

        protected interface IFDispatchSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData
        {
            int TargetDData { get; }

            AlgorithmID Predicate { get; }

            IEnumerable<AlgorithmID> ActionLists { get; }
        }

        protected interface IFatAlgorithmContextSData : BinarySerializer.IDataStruct, IStaticData
        {
            IEnumerable<AlgorithmID> ContextDDataProvidersParentContext { get; }

            IEnumerable<AlgorithmID> ContextDDataProvidersCurrentContext { get; }
        }

        public interface IFatAlgorithmSData : BinarySerializer.IDataStruct, IStaticData
        {
            string Name { get; }

            ID<IFatAlgorithmSData> Id { get; }

            AlgorithmID OnDoneAction { get; }

            AlgorithmID OnFailAction { get; }

            AlgorithmID OnCancelAction { get; }

            AlgorithmID OnFinishAction { get; }

            IEnumerable<ISlotSData> CustomSlots { get; }
        }

        protected interface IFixedTargetTDispatchSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData, ILogicTDispatchSData, ITDispatchSData
        {
            int TargetDDataId { get; }

            bool NotIgnoreUntargetable { get; }
        }

        protected interface IFloatParamSData: BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            float Value { get; }
        }

        [System.Runtime.InteropServices.Guid("43274B00-3034-4EEF-9C31-CAE5541ABB64")]
        protected interface IFloatValueDData : IDynamicData
        {
            float Value { get; }
        }

        protected interface IFormulaPredicateSData : BinarySerializer.IDataStruct, IPredicate1SData, IPredicateSData, IStaticData
        {
            int UnitProviderId { get; }

            ID<ICompiledFunctionData> FormulaId { get; }
        }

        /// <summary>
        /// Represents effects related to fx-objects.
        /// </summary>
        public interface IFxObjectResData : BinarySerializer.IDataStruct, IResourceData
        {
            /// <summary>
            /// Identifier of prefab.
            /// </summary>
            ushort PrefabId { get; }

            /// <summary>
            /// Target anchor.
            /// </summary>
            AnchorType Anchor { get; }

            /// <summary>
            /// Orientation of look.
            /// </summary>
            FxLookDirection LookDirection { get; }

            /// <summary>
            /// Flag indicating whether to follow anchor.
            /// </summary>
            bool FollowAnchor { get; }

            /// <summary>
            /// Flag indicating whether ignoring X rotation.
            /// </summary>
            bool IgnoreRotationX { get; }

            /// <summary>
            /// Flag indicating whether ignoring Y rotation.
            /// </summary>
            bool IgnoreRotationY { get; }

            /// <summary>
            /// Flag indicating whether ignoring Z rotation.
            /// </summary>
            bool IgnoreRotationZ { get; }

            /// <summary>
            /// Local position.
            /// </summary>
            Vector3 LocalPosition { get; }

            /// <summary>
            /// Local rotation.
            /// </summary>
            Vector3 LocalRotation { get; }

            /// <summary>
            /// Local scale.
            /// </summary>
            Vector3 LocalScale { get; }

            /// <summary>
            /// Gets the speed multiplier.
            /// </summary>
            float SpeedMultiplier { get; }

            /// <summary>
            /// Gets the z offset from camera.
            /// </summary>
            float CameraZOffset { get; }

            /// <summary>
            /// Gets the fade out duration.
            /// </summary>
            float FadeOutDuration { get; }
        }

        protected interface IGeometryManagerInt<TUnitImpl> : IGeometryManager
        {
            /// <summary>
            /// Select all units in circle for abilities with target type data
            /// </summary>
            /// <param name="region">Circle region</param>
            /// <returns>Array of enemies id</returns>
            IEnumerable<TUnitImpl> SelectUnitsInRegion(Circle region);
        }

        protected interface IHPChangeByConstantsDDataSourceSData : BinarySerializer.IDataStruct, IStaticData
        {
            int PhysicalPartConstId { get; }

            int MagicalPartConstId { get; }

            bool IsPositive { get; }
        }

        protected interface IHPChangeByConstantsMultByValDDataSourceSData : BinarySerializer.IDataStruct, IHPChangeByConstantsDDataSourceSData, IStaticData
        {
            ID<IVariablesSet> VariableId { get; }
        }

        protected interface IHPChangeByValueDDataSourceSData : BinarySerializer.IDataStruct, IStaticData
        {
            int ValueProviderId { get; }

            bool IsMagical { get; }

            bool IsPositive { get; }
        }

        protected interface IHasStatusSData : BinarySerializer.IDataStruct, IPredicate1SData, IPredicate2SData, IPredicateSData, IStaticData
        {
            IStatusCheckParams StatusParams { get; }
        }

        protected interface IHealModifySData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            bool IsPercent { get; }

            ID<ICompiledFunctionData> ValueFunctionId { get; }

            float ModifyValueByStatusStack { get; }
        }

        /// <summary>
        /// Ability info for invoking and GUIID
        /// </summary>
        public interface IIAbilitySlotItemInfo
        {
            int AbilityId { get; }
            
            DeltaTime Cooldown { get; }

            ITargetSelectorData TargetSelector { get; }

            DeltaTime ActiveTimeout { get; }

            IAbilityData AbilityData { get; }
        }

        protected interface IImmunitySData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            bool Dispell { get; }

            IEnumerable<int> ImpactTypes { get; }
        }

        protected interface IImpactHolderSData : BinarySerializer.IDataStruct, IStaticData
        {
            /// <summary>
            /// Id of impact.
            /// </summary>
            AlgorithmID Impact { get; }

            DeltaTime Offset { get; }

            /// <summary>
            /// Set "OneTime" true if you want to handle connected status only once (in instantaneous impact)
            /// </summary>
            bool OneTime { get; }

            /// <summary>
            /// Restart ContinuousImpact, when count of applied statuses has changed.
            /// </summary>
            bool RestartOnChangeStack { get; }
        }

        protected interface IInitRestrictions
        {
            /// <summary>
            /// Deals with DontMove flag.
            /// </summary>
            bool NoSelfMove { get; }

            /// <summary>
            /// Deals with ForceMove flag.
            /// </summary>
            bool NoForceMove { get; }

            /// <summary>
            /// Allows use uncontrollable abilities.
            /// </summary>
            bool Uncontrollable { get; }

            /// <summary>
            /// Allows use untargetable abilities.
            /// </summary>
            bool Untargetable { get; }

            /// <summary>
            /// All impacts get here.
            /// </summary>
            bool Unaffectable { get; }

            /// <summary>
            /// Gets a value indicating whether [has restrictions].
            /// </summary>
            bool HasRestrictions { get; }
        }

        protected interface IInstantaneousImpactHolderSData : BinarySerializer.IDataStruct, IImpactHolderSData, IStaticData
        {
            AlgorithmID Period { get; }
        }

        protected interface IIntParamSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            int Value { get; }
        }

        [System.Runtime.InteropServices.Guid("8D881A28-A5AD-4DD4-BB4D-97C2EEB13DF2")]
        protected interface IIntValueDData : IDynamicData
        {
            int Value { get; }
        }

        /// <summary>
        /// Represents joystick GUI data.
        /// </summary>
        public interface IJoystickResData : BinarySerializer.IDataStruct, IResourceData
        {
            /// <summary>
            /// Flag indicating whether joystick is auto targeting.
            /// </summary>
            bool IsAutoTarget { get; }

            /// <summary>
            /// Gets the sensitivity.
            /// </summary>
            float Sensitivity { get; }
        }

        protected interface ILogicEventTriggerSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData, IBaseEventTriggerSData, ITriggerSData
        {
            TriggerCheckFlag AbilityIsAttack { get; }

            bool HasStatusNames { get; }

            bool HasAbilityNames { get; }

            string[] AbilityNames { get; }

            bool HasStatusName(string name);

            uint StatusTags { get; }
        }

        protected interface ILogicTDispatchSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData, ITDispatchSData
        {
            IEnumerable<AlgorithmID> ActionLists { get; }
        }

        protected interface IMoveStatusSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData, IBaseStatusSData
        {
            /// <summary>
            /// Type of movement. Dictatates some client specific behaviours. 
            /// </summary>
            UnitMoveType MoveType { get; }

            /// <summary>
            /// Movement trajectory provider.
            /// </summary>
            int TrajectoryProviderId { get; }

            Byte Animaton { get; }

            bool SlideOnCollisions { get; }

            bool DontRotate { get; }

            DeltaTime Offset { get; }

            /// <summary>
            /// Reset trajectory, if this is first impact move status for this dispatch.
            /// </summary>
            bool FirstImpact { get; }
        }

        protected interface IMoveToTargetTrajectoryDDataSourceSData : BinarySerializer.IDataStruct, ITwoUniversalTargetsSData, IStaticData
        {
            AlgorithmID StartOffset { get; }

            AlgorithmID Velocity { get; }

            AlgorithmID Acceleration { get; }

            AlgorithmID LifeTime { get; }

            AlgorithmID MaxDistance { get; }

            bool UseLifeTime { get; }
        }

        /// <summary>
        /// Movement driver interface.
        /// </summary>
        public interface IMovement
        {
            /// <summary>
            /// Adds a user to movement service.
            /// </summary>
            /// <param name="teamID">Team Id.</param>
            /// <param name="radius">Radius.</param>
            /// <param name="position">Start position</param>
            /// <returns>User id.</returns>
            ID<IMovementUser> AddUser(int teamID, float radius, Vector position);

            /// <summary>
            /// Removes a user from movement service.
            /// </summary>
            /// <param name="id">User id.</param>
            void RemoveUser(ID<IMovementUser> id);

            /// <summary>
            /// Set user to point. There is no geometrical collisions.
            /// </summary>
            /// <param name="id">User id.</param>
            /// <param name="position">User position.</param>
            void ForcedMove(ID<IMovementUser> id, Vector position);

            /// <summary>
            /// Puts the user where the authoritative side says it is.
            /// </summary>
            void SetPosition(ID<IMovementUser> id, Vector position);

            /// <summary>
            /// Moves a user to given position considering possible collisions.
            /// </summary>
            /// <param name="id">User id.</param>
            /// <param name="newPosition">New position.</param>
            /// <param name="hasCollision">If true there was a collision with obstacle.</param>
            /// <returns>User position after move.</returns>
            Vector Move(ID<IMovementUser> id, Vector newPosition, out bool hasCollision);

            /// <summary>
            /// Moves a user to given position considering possible collisions. Slide is not allowed.
            /// </summary>
            /// <param name="id">User id.</param>
            /// <param name="newPosition">New position.</param>
            /// <param name="hasCollision">If true there was a collision with obstacle.</param>
            /// <returns>User position after move.</returns>
            Vector MoveNoSlide(ID<IMovementUser> id, Vector newPosition, out bool hasCollision);

            /// <summary>
            /// Moves a user to given position considering but ignoring collision walls.
            /// </summary>
            /// <param name="id">User id.</param>
            /// <param name="newPosition">New position.</param>
            /// <param name="hasCollision">If true there was a collision with wall.</param>
            /// <returns>User position after move.</returns>
            Vector Teleport(ID<IMovementUser> id, Vector newPosition, out bool hasCollision);

            /// <summary>
            /// Tries to find a clear path.
            /// </summary>
            /// <param name="id">User id.</param>
            /// <param name="lookDistance">Length of path to check.</param>
            /// <param name="toGoPosition">Destination point of user.</param>
            /// <returns>New Destination point.</returns>
            Vector LocalAvoidance(ID<IMovementUser> id, float lookDistance, Vector toGoPosition);

            /// <summary>
            /// Searches for closest passable point to passed.
            /// </summary>
            /// <param name="id">User id, which radius will be used for testPosition calculations.</param>
            /// <param name="testPosition">Position to test</param>
            /// <param name="maxDistanceFromUser">Max possible distance</param>
            /// <returns>Closest passable point to passed.</returns>
            Vector ClosestPassablePointToPointNearUser(ID<IMovementUser> id, Vector testPosition, float maxDistanceFromUser);

            /// <summary>
            /// In which bush (if any) lies a given position. 
            /// </summary>
            /// <param name="id">User id.</param>
            /// <param name="bushID">Bush ID.</param>
            /// <returns>Returns true, if a position in bush.</returns>
            bool IsInBush(ID<IMovementUser> id, out int bushID);

            /// <summary>
            /// Returns id of area that contains the position.
            /// </summary>
            /// <param name="id">User id. Area state depends on user team.</param>
            /// <returns>Area id or -1.</returns>
            int AreaID(ID<IMovementUser> id);

            /// <summary>
            /// Checks if point is passable.
            /// </summary>
            /// <param name="teamID">Team ID that affects area mask.</param>
            /// <param name="radius">Radius that affects area mask.</param>
            /// <param name="position">Position to check.</param>
            /// <returns>True if passable.</returns>
            bool IsPointPassable(int teamID, float radius, Vector position);

            /// <summary>
            /// Searches for closest passable point to passed.
            /// </summary>
            /// <param name="teamID">Team ID that affects area mask.</param>
            /// <param name="radius">Radius that affects area mask.</param>
            /// <param name="position">Position to test.</param>
            /// <param name="found">True if passable point was found</param>
            /// <returns>Closest passable point to passed.</returns>
            Vector ClosestPassablePoint(int teamID, float radius, Vector position, out bool found);

            /// <summary>
            /// Sets whether areas are passable or not.
            /// </summary>
            /// <param name="teamID">Team ID.</param>
            /// <param name="areaId">Area ID.</param>
            /// <param name="value">If area shouldn't be passable.</param>
            void SetAreaPassability(int teamID, int areaId, bool value);

            /// <summary>
            /// Sets area passability mask.
            /// </summary>
            /// <param name="areaId">Area ID.</param>
            /// <param name="value">Value.</param>
            /// <param name="mask">Mask.</param>
            void SetAreaPassabilityMask(int areaId, int value, int mask);

            /// <summary>
            /// Bends a move of a body of the given team and size so that it runs along the
            /// obstacles it would hit instead of into them.
            /// </summary>
            Vector FixDirectionAlongCollisions(int teamID, float size, Vector position, Vector delta);
        }

        protected interface IMultiTargetTDispatchSData : BinarySerializer.IDataStruct, IFatAlgorithmSData, IStaticData, ILogicTDispatchSData, ITDispatchSData
        {
            AlgorithmID[] PriorityPredicates { get; }

            AlgorithmID GeomPredicate { get; }

            AlgorithmID MaxUnitsCount { get; }

            DistanceSortType TargetsDistanceSort { get; }

            bool NotIgnoreUnaffectable { get; }
        }

        protected interface IObjectSelectorPredicate
        {
            bool Check(IUnit unit);
        }

        protected interface IObjectSelector<TUnit> where TUnit : class
        {
            /// <summary>
            /// Array of all units
            /// </summary>
            ReadOnlyCollection<TUnit> Units { get; }

            /// <summary>
            /// Selects array of units which match the predicate
            /// </summary>
            /// <param name="pred">Predicate to use as selector function</param>
            /// <returns>Array of units</returns>
            IEnumerable<TUnit> SelectUnits(Predicate<TUnit> pred);

            /// <summary>
            /// Select array of unit by class type
            /// </summary>
            /// <param name="mask">Class mask</param>
            /// <param name="absolute">Use ==(TRUE) or |&(FALSE) to check mask</param>
            /// <returns>Array of units</returns>
            IEnumerable<TUnit> SelectUnits(UnitClassValue mask, bool absolute = true);

            /// <summary>
            /// Temporal ITargetSelector method to select units less creepy then predicates
            /// </summary>
            /// <param name="player">Role of selecting player</param>
            /// <param name="pred">Predicate</param>
            /// <returns>List of Unit</returns>
            IEnumerable<TUnit> TargetsTemp(BattleTopology.PlayerRole player, ObjectSelectors.RoleClassSideObjectSelectorPredicate pred);
        }

        protected interface IPanicStrategySData : BinarySerializer.IDataStruct, IBehaviourStrategySData, IImpactSData, IStaticData
        {
            int OriginProviderId { get; }

            float MovingZoneRadius { get; }

            float StepDistance { get; }
        }

        /// <summary>
        /// Pathfinder data.
        /// </summary>
        public interface IPathFinder
        {
            /// <summary>
            /// Localy checks whether a position has terrain collision.
            /// </summary>
            /// <param name="position">Position to check.</param>
            /// <returns>True if passed position in inside world bounds and there is an obstacle.</returns>
            bool HasCollision(Vector position);

            bool CollisionEnabled { get; set; }
        }

        protected interface IPlayAnimationSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            Byte Animation { get; }
        }

        protected interface IPointTrajectoryDDataSourceSData : BinarySerializer.IDataStruct, IStaticData
        {
            int GeomProviderId { get; }

            AlgorithmID LifeTime { get; }

            bool FixedPosition { get; }
        }

        protected interface IPolymorphSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            short UnitDescriptionID { get; }
            byte StartAnimationID { get; }
            byte DeathAnimationID { get; }
            bool LockUseAbilities { get; }

            IInitRestrictions Restrictions { get; }
        }

        /// <summary>
        /// The regular position component.
        /// </summary>
        protected interface IPositionComponent: Components.IPositionComponent
        {
            /// <summary>
            /// Event raised when moved.
            /// </summary>
            event Action<Vector> PositionChanged;

            /// <summary>
            /// Sets the position.
            /// </summary>
            /// <param name="timeSpan">Position acquirement offset relative to EntityTime.</param>
            /// <param name="position">Position.</param>
            /// <param name="rotation">Rotation.</param>
            bool SetPosition(TimeSpan timeSpan, Vector position, Rotation rotation);


            /// <summary>
            /// Copies chunk changes to current position.
            /// </summary>
            void FinalizeChunk();

            Vector GetPosition(float t);

            Vector GetMoveDirection(float t);

            /// <summary>
            /// For debug use only
            /// </summary>
            Vector ChunkPath { get; }
        }

        protected interface IPositionForceFieldSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            int TrajectoryProviderId { get; }

            AlgorithmID Velocity { get; }

            AlgorithmID Border { get; }
        }

        protected interface IPredicate1SData : BinarySerializer.IDataStruct, IPredicateSData, IStaticData
        {
            /// <summary>
            /// Entity to check event type on.
            /// </summary>
            int DataSource { get; }
        }

        protected interface IPredicate2SData : BinarySerializer.IDataStruct, IPredicate1SData, IPredicateSData, IStaticData
        {
            int DataSource2 { get; }
        }

        protected interface IRectGeomPredicateSData : BinarySerializer.IDataStruct, IBaseGeomPredicateSData, ITrajectoryGeomPredicateSData, IStaticData
        {
            AlgorithmID Width { get; }

            AlgorithmID Height { get; }

            AlgorithmID Rotation { get; }
        }

        /// <summary>
        /// The regular position component.
        /// </summary>
        protected interface IRegularPositionComponent: IPositionComponent, IComponent<IEntityData>, Components.IPositionComponent
        {
            void RotateToDirection(Rotation rotation);

            bool HasMovements { get; }
        }

        protected interface IResetAbilityToCooldownSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            AbilitySlotType SlotType { get; }

            IList<int> SlotTypeIds { get; }

            AlgorithmID Cooldown { get; }
        }

        protected interface IResetAbilityToGlobalCooldownSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            AbilitySlotType SlotType { get; }

            IList<int> SlotTypeIds { get; }
        }

        protected interface IRotateSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            int TrajectoryProviderId { get; }
        }

        protected interface IRpgParameterModifierSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            bool IsPercent { get; }

            ID<ICompiledFunctionData> FunctionId { get; }

            RpgParameter RpgParameter { get; }

            float ModifyValueByStatusStack { get; }
        }

        protected interface IRuneIsEnabledSData : BinarySerializer.IDataStruct, IPredicateSData, IStaticData
        {
            byte RuneId { get; }
        }

        /// <summary>
        /// Rune entity description.
        /// </summary>
        protected interface IRuneResourceData<T>: BinarySerializer.IDataStruct, IResourceData
        {
            /// <summary>
            /// Rune base value.
            /// </summary>
            T BaseValue { get; }

            /// <summary>
            /// Influence value change function.
            /// </summary>
            RuneParameterFunction Function { get; }

            bool Replace { get; }

            /// <summary>
            /// Influence runes.
            /// </summary>
            byte[] RuneInfluenceIds { get; }

            /// <summary>
            /// Influence value changes per runes.
            /// </summary>
            T[] RuneInfluenceValues { get; }
        }

        protected interface IRuneSetComponent : Shared.Battle.IActiveRunes
        {
            byte[] ActiveRunesData { get; }
        }

        protected interface IRuneStaticData<T> : BinarySerializer.IDataStruct, IStaticData
        {
            T BaseValue { get; }

            RuneParameterFunction Function { get; }

            bool Replace { get; }

            byte[] RuneInfluenceIds { get; }

            T[] RuneInfluenceValues { get; }
        }

        public interface ISSUnitOwner
        {
            string Name { get; }
        }

        protected interface IShieldSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            ID<ICompiledFunctionData> ShieldFormulaId { get; }
        }

        protected interface ISinglePredicateSData : BinarySerializer.IDataStruct, IPredicateSData, IStaticData
        {
            AlgorithmID Predicate1 { get; }
        }

        protected interface ISkillShotAbilitySData : BinarySerializer.IDataStruct, IAbilitySData, IFatAlgorithmSData, IStaticData
        {
            AlgorithmID MaxRange { get; }
        }

        public interface ISlotSData : BinarySerializer.IDataStruct
        {
            string Name { get; }

            AlgorithmID OnAction { get; }
        }

        protected interface ISpawnOwnerDDataSourceSData : BinarySerializer.IDataStruct, IStaticData
        {
            int UnitProviderDDataId { get; }
        }

        [TrustedStaticData(AlgorithmsType.Abilities)]
        public interface IStaticData : BinarySerializer.IDataStruct
        {
            /// <summary>
            /// Custom type.
            /// </summary>
            object UserData { get; }
        }

        public interface IStatisticsSummary
        {
            bool HasChanged();
            void ClearChanged();
            void ConstructTeamsStatictics(BattleTopology topology);

            SummaryHeroStatisticsInfo ConstructHeroStatictics(BattleTopology.PlayerRole role, ID<IEntity> id);
            SummaryTeamStatisticsInfo GetSummaryTeam(BattleTopology.PlayerRole role);
            SummaryTeamStatisticsInfo GetSummaryTeam(int teamID);
            SummaryHeroStatisticsInfo GetSummaryHero(ID<IEntity> id);

            int WinnerTeamId { get; }

            IEnumerable<SummaryHeroStatisticsInfo> EnumHeroesSummary();
            IEnumerable<SummaryTeamStatisticsInfo> EnumTeamsSummary();

            StatisticsModel SerializeSummary(bool full);

            void Deserialize(IMissionConstants constants, StatisticsModel model);
        }

        protected interface IStatusCheckParams
        {
            StatusState State { get; }

            uint Tags { get; }

            bool HasTags { get; }

            bool HasNames { get; }

            bool HasName(string name);
        }

        protected interface IStatusImmunitySData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            IStatusCheckParams ImmunityParams { get; }

            bool Dispell { get; }
        }

        protected interface ISummonSData : BinarySerializer.IDataStruct, IImpactSData, IStaticData
        {
            short UnitDescriptionID { get; }
            short SkinID { get; }
            StrategyType Strategy { get; }
            SpawnViewDirection ViewDirection { get; }
            AlgorithmID TimeToLife { get; }
            int TrajectoryProviderId { get; }
            InitRestrictions Restrictions { get; }
        }
    }
}
