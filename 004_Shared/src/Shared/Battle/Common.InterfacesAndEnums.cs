/*
 * Declares the interfaces and enumerations that the battle code shares inside the partial class
 * Common. Common derives from Shared.Common and is declared abstract, which makes the second,
 * unmodified partial declaration abstract too. Target selection comes in two matching shapes:
 * resource interfaces marked IDataStruct and IResourceData that hold ResourceID values, and
 * runtime interfaces with the same members that hold plain float or int values. A unit is created
 * by passing an IUnitDataProviderStatic to IUnitRepositorySource.Construct and is then reached
 * through component interfaces bound to IUnitData. Transport is split into a trusted side that
 * sends ticks and events and an untrusted side that sends commands and enumerates the ticks it
 * receives.
 */
namespace Shared.Battle
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using BinarySerializer;
	using Shared.CommonData;

	public abstract partial class Common : Shared.Common
    {
		/// <summary>
		/// Nineteen members: eleven prefixed Trusted_, five Untrusted_, one Global_, plus
		/// BeginProfile and EndProfile. ProcessStrategies and DestroyEntities each appear in both a
		/// Trusted_ and an Untrusted_ form, so an implementation supplies each variant separately.
		/// </summary>
		protected interface ISupportProfile
		{
			void Trusted_ProcessBattleScript();
			void Untrusted_SyncFromServer();
			void Trusted_ProcessAbilities();
			void Trusted_CollectCommands();
			void Untrusted_ProcessStrategies();
			void Trusted_ProcessStrategies();
			void Untrusted_SendCommands();
			void Trusted_ProcessCommands();
			void Global_RefreshEntities();
			void Untrusted_DestroyEntities();
			void Trusted_DestroyEntities();
			void Trusted_PostProcessBattleScript();
			void Trusted_ProcessStatistics();
			void Trusted_SendSyncWorld();
			void Trusted_ResetEvents();
			void Untrusted_NotifyEnvironment();
			void Trusted_ProcessCheats();
			void BeginProfile();
			void EndProfile();
		}

		/// <summary>
		/// Runtime view of a target selector, made of UI, geometry and unit parts plus
		/// CollisionCorrection. CheckTargetValidity receives only IWorldView, the read side that
		/// IWorld extends, together with the caster, target, cast time and a silence flag, and
		/// returns a bool.
		/// </summary>
		public interface ITargetSelectorData
		{
			ITargetSelectorUIData UIData { get; }
			ITargetSelectorGeomData GeomData { get; }
			ITargetSelectorUnitData UnitData { get; }
			bool CollisionCorrection { get; }

			bool CheckTargetValidity(IWorldView world, BattleTopology topology, IUnit caster, UniversalTarget target, Time castTime, bool silence);
		}

		/// <summary>
		/// Priorities is an IEnumerable, so consumers can only enumerate it. ClassMask, Side and
		/// Targetable keep their types in the resource form, while the four numbers become
		/// ResourceID there.
		/// </summary>
		public interface ITargetSelectorUnitData
		{
			UnitClassValue ClassMask { get; }
			UnitSide Side { get; }
			IEnumerable<UnitClassValue> Priorities { get; }
			bool Targetable { get; }
			float AutoCastRange { get; }
			float Range { get; }
			int HealthWeight { get; }
			int RangeWeight { get; }
		}

		/// <summary>
		/// Every float here has a ResourceID counterpart of the same name in
		/// ITargetSelectorGeomResData. AreaOfEffectType and WallRotateBy90 keep the same type in
		/// both.
		/// </summary>
		public interface ITargetSelectorGeomData
		{
			AreaOfEffectType AreaOfEffectType { get; }
			float AreaOfTargetRadius { get; }
			float AttackRange { get; }
			float MainAxisSize { get; }
			float SecondaryAxisSize { get; }
			float RadialOffset { get; }
			float SectorAngle { get; }
			bool WallRotateBy90 { get; }
		}

		/// <summary>
		/// The three prefab ids are ushort values in both this and the resource form. Only
		/// CircleAOERotationSpeed changes, from float here to ResourceID there.
		/// </summary>
		public interface ITargetSelectorUIData
		{
			ushort JoystickIconPrefabId { get; }
			ushort AreaOfTargetPrefabId { get; }
			ushort SelectorPrefabId { get; }

			float CircleAOERotationSpeed { get; }
			bool UseMiniJoystick { get; }
		}

		/// <summary>
		/// Members map one to one by name to ITargetSelectorGeomData, with a ResourceID in place of
		/// each float.
		/// </summary>
		public interface ITargetSelectorGeomResData : IDataStruct, IResourceData
		{
			AreaOfEffectType AreaOfEffectType { get; }
			ResourceID AreaOfTargetRadius { get; }
			ResourceID AttackRange { get; }
			ResourceID MainAxisSize { get; }
			ResourceID SecondaryAxisSize { get; }
			ResourceID RadialOffset { get; }
			ResourceID SectorAngle { get; }
			bool WallRotateBy90 { get; }
		}

		public interface ITargetSelectorUIResData : IDataStruct, IResourceData
		{
			ushort JoystickIconPrefabId { get; }
			ushort AreaOfTargetPrefabId { get; }
			ushort SelectorPrefabId { get; }

			ResourceID CircleAOERotationSpeed { get; }
			bool UseMiniJoystick { get; }
		}

		/// <summary>
		/// Targetable is declared before Priorities, unlike the runtime interface. HealthWeight and
		/// RangeWeight are int at runtime but ResourceID here.
		/// </summary>
		public interface ITargetSelectorUnitResData : IDataStruct, IResourceData
		{
			UnitClassValue ClassMask { get; }
			UnitSide Side { get; }
			bool Targetable { get; }
			IEnumerable<UnitClassValue> Priorities { get; }
			ResourceID AutoCastRange { get; }
			ResourceID Range { get; }
			ResourceID HealthWeight { get; }
			ResourceID RangeWeight { get; }
		}

		/// <summary>
		/// Root of the resource tree. Each of its three parts is itself IDataStruct and
		/// IResourceData, and CollisionCorrection is a plain bool that ITargetSelectorData carries
		/// with the same type.
		/// </summary>
		public interface ITargetSelectorResData : IDataStruct, IResourceData
		{
			ITargetSelectorUIResData UIData { get; }
			ITargetSelectorGeomResData GeomData { get; }
			ITargetSelectorUnitResData UnitData { get; }
			bool CollisionCorrection { get; }
		}

        /// <summary>
        /// Контроллирует местоположение юнита
        /// </summary>
        protected interface IUnitControlComponent : Common.IChangeableComponent, Common.IComponent<IUnitData>, IChangeableComponent<IUnitData>
        {
            WorldType ControlledBy { get; }
        }

		/// <summary>
		/// Exposes both a trusted and an untrusted owner as IUnit, beside the role and class type
		/// that IUnitDataProviderStatic also carries.
		/// </summary>
		protected interface IUnitData : IEntityData
		{
			BattleTopology.PlayerRole Role { get; }
			UnitClassValue ClassType { get; }

			IUnit TrustedOwner { get; }
			IUnit UntrustedOwner { get; }
		}
		
		/// <summary>
		/// Creation input for IUnitRepositorySource.Construct, which receives it together with an
		/// entity id, a creation time and a world.
		/// </summary>
		public interface IUnitDataProviderStatic
		{
			BattleTopology.PlayerRole Role { get; }
			UnitClassValue ClassType { get; }
			short DescriptionId { get; }
			short SkinId { get; }
			IAbilitySetData Abilities { get; }
			byte[] ActiveRunes { get; }
			byte[] EquipLevels { get; }
			short SummonersPowerId { get; }
		}

		/// <summary>
		/// Adds Size to the shared Components.IUnitModelComponent and binds the component to
		/// IUnitData.
		/// </summary>
		protected interface IUnitModelComponent : Common.IComponent<IUnitData>, Shared.Battle.Components.IUnitModelComponent
		{
			float Size { get; }
		}

		/// <summary>
		/// Управляет анимированным состоянием юнита
		/// Перед взаимодействием с младшими анимациями должен быть вызван один из методов:
		/// Idle/Run/SetStrongAnimation/RelaxAnimation
		/// </summary>
		protected interface IUnitAnimationStateComponent : Common.IComponent<IUnitData>, Components.IUnitAnimationStateComponent
		{
			/// <summary>
			/// Переключить в состояние без движения
			/// </summary>
			void Idle();
			/// <summary>
			/// Переключить в состояние с движением
			/// </summary>
			/// <param name="spead">Скорость анимации</param>
			void Run(float spead);
			/// <summary>
			/// Переключить в состояние со задаваемой анимацией
			/// </summary>
			/// <param name="animId">идентификатор анимации</param>
			/// <param name="spead">скорость анимации</param>
			void SetStrongAnimation(byte animId, float spead, Time startTime);
			/// <summary>
			/// Переключить в состояние покоя
			/// </summary>
			void RelaxAnimation();
			/// <summary>
			/// Запустить анимацию бега юнита со скоростью spead
			/// </summary>
			/// <param name="spead">Скоростью анимации</param>
			void TrySetRun(float spead);
		}

		/// <summary>
		/// Binds Shared.Battle.Components.IUnitSpeedComponent to IUnitData and exposes three
		/// read-only rates. There are no setters here, so any change has to go through the
		/// implementing component.
		/// </summary>
		protected interface IUnitSpeedComponent : Common.IComponent<IUnitData>, Shared.Battle.Components.IUnitSpeedComponent
		{
			/// <summary>
			/// Возвращает скорость перемещения юнита
			/// </summary>
			float Speed { get; }
			/// <summary>
			/// Возвращает ускоренную скорость перемещения юнита
			/// </summary>
			float SpeedUp { get; }
			/// <summary>
			/// Возвращает скорость атаки юнита
			/// </summary>
			float AttackSpeed { get; }
		}

		/// <summary>
		/// Construct takes everything a unit is given at creation: the entity id, the static
		/// provider, the creation time and the IWorld it is placed in.
		/// </summary>
		protected interface IUnitRepositorySource : IEntityRepositorySource<IUnitData>
		{
			void Construct(ID<IEntity> id, IUnitDataProviderStatic data, Time creationTime, IWorld world);
		}

		/// <summary>
		/// Clients are keyed by BattleTopology.PlayerRole, and OnConnect and OnDisconnect are
		/// raised per role. SendEvent targets one role, while BroadcastEvent has no receiver
		/// parameter. SendTickData has no parameters at all, so whatever it sends comes from the
		/// implementation.
		/// </summary>
		protected interface ITrustedSideTransport : ITrustedSideTransportHandler, IBaseUnknown
		{
			event Action<BattleTopology.PlayerRole> OnConnect;
			event Action<BattleTopology.PlayerRole> OnDisconnect;
			IEnumerable<IClientInfo> EnumerateClientInfo(IWorld provider);
			IEnumerable<BattleTopology.PlayerRole> EnumerateClients();
			bool IsSharedTransport { get; }
			void SendTickData();
			void SendEvent(BattleTopology.PlayerRole receiver, LogicMessage msg);
			void BroadcastEvent(LogicMessage msg);
			void Close();
		}

		/// <summary>
		/// Incoming events arrive through OnReceiveEvent. Commands leave through SendCommands,
		/// which reads an ICommandQueueReader and also takes the world. Ping is reported as a
		/// DeltaTime.
		/// </summary>
		protected interface IUntrustedSideTransport : IUntrustedSideTransportHandler
		{
			event Action<LogicMessage> OnReceiveEvent;
			bool IsSharedTransport { get; }
			DeltaTime Ping { get; }
			void SendCommands(IWorld provider, ICommandQueueReader<ICommand> commands);
			/// <summary>
			/// The server ticks received since the last call, in arrival order; enumerating the
			/// result to its end gives the pooled collection back.
			/// </summary>
			CollectableEnumerable<Shared.Protocol.TrustedLogicTickData> EnumerateTrustedLogicTicks();
			void Close();
		}

		/// <summary>
		/// Values are ints keyed by ID&lt;IVariablesSet&gt;. GetIdByNameCollection exposes the
		/// id-to-name pairs through a ReadOnlyCollection, so callers cannot add to it or remove
		/// from it.
		/// </summary>
		public interface IVariablesSet
		{
			int GetVariable(ID<IVariablesSet> id);
			void SetVariable(ID<IVariablesSet> id, int var);
			IVariablesSet Clone();
			System.Collections.ObjectModel.ReadOnlyCollection<KeyValuePair<ID<IVariablesSet>, string>> GetIdByNameCollection();
		}

		/// <summary>
		/// Additions are held as full VisualObjectData, while removals are tracked only by
		/// ID&lt;IVisualObject&gt;. All three lists are returned as List instances, which callers
		/// can modify.
		/// </summary>
		protected interface IVisualObjectSetComponent : Common.IComponent<IUnitData>, Components.IVisualObjectSetComponent
		{
			List<VisualObjectData> ActiveObjects { get; }
			List<VisualObjectData> ObjectsToAdd { get; }
			List<ID<IVisualObject>> ObjectsToRemove { get; }
			int ActiveCount { get; }
			void Clear();
		}

		/// <summary>
		/// Extends IWorldView with the shared random source, topology, base selector, statistics,
		/// geometry, movement and AI resources. A member that takes only IWorldView, such as
		/// CheckTargetValidity, cannot reach these.
		/// </summary>
		protected interface IWorld : IWorldView
		{
			IRandomShared Random { get; }
			BattleTopology Topology { get; }
			IObjectSelector<IUnit> BaseSelector { get; }
			IStatisticsSummary StatSummary { get; }
			IGeometryManager GeometryManager { get; }
			IMovement Movement { get; }
			Common.Ai.IResources AiResources { get; }
		}

		/// <summary>
		/// Values run in sequence from Control = 0 to Stack_RemoveBy1 = 13, and the enum has no
		/// Flags attribute. Members are therefore distinct numbers, not bits that can be combined.
		/// </summary>
		public enum StatusFlags
		{
			/// <summary>
			/// Один и тот же контроль не может быть применен несколько раз для одной цели
			/// </summary>
			Control,
			/// <summary>
			/// Взаимозоменяемая группа для совместно наложенных баффов
			/// </summary>
			RootAndSlow,
			/// <summary>
			/// Взаимозоменяемая группа для совместно наложенных баффов
			/// </summary>
			StunAndKnock,
			/// <summary>
			/// Взаимозоменяемая группа для совместно наложенных баффов
			/// </summary>
			FearCharmTaunt,
			/// <summary>
			/// Взаимозоменяемая группа для совместно наложенных баффов
			/// </summary>
			PullAndPush,
			/// <summary>
			/// Нельзя скастить способность (для применителей)
			/// </summary>
			CastRestriction,
			Weakness,
			/// <summary>
			/// Не убивает
			/// </summary>
			AlwaysAlive,
			/// <summary>
			/// Постоянный эффект
			/// </summary>
			Undispellable,
			/// <summary>
			/// Применяется даже на цели с флагом UnitProtectionAura.Unaffectable
			/// </summary>
			ApplyOnUnaffectable,
			/// <summary>
			/// invalid (не используется)
			/// </summary>
			Move,
			/// <summary>
			/// Стекуемый (не делает refresh)
			/// </summary>
			Stackable,
			/// <summary>
			/// Делает refresh
			/// </summary>
			Stack_Refreshable,
			/// <summary>
			///     Свойство baff'а
			///     (TIMER SCALE можно включить только вместе с этим свойством)
			///     (Свойство нужно только баффам! Эффектам поинтов не нужно)
			///     STACK_REMOVE_BY_1
			/// </summary>
			Stack_RemoveBy1,

			/// <summary>
			/// _TAGS is an alias of Move, value 10. The members at or above it are Move, Stackable,
			/// Stack_Refreshable and Stack_RemoveBy1, values 10 to 13.
			/// </summary>
			_TAGS = Move,

			/// <summary>
			/// Evaluates to 13 + 1 = 14, the number of real members. A member added after
			/// Stack_RemoveBy1 would be left outside _COUNT unless this expression is changed.
			/// </summary>
			_COUNT = Stack_RemoveBy1 + 1
		}
		
		/// <summary>
		/// Pairs an int provider id with a LifeTimeParam choice and an AlgorithmID for ExtraTime.
		/// </summary>
		protected interface ITimeDDataSourceSData : IDataStruct, IStaticData
		{
			int ProviderId { get; }
			LifeTimeParam SourceTimeParam { get; }
			AlgorithmID ExtraTime { get; }
		}

		protected interface ITriggerSData : IDataStruct, IFatAlgorithmSData, IStaticData
		{
			AlgorithmID Actions { get; }
		}

		/// <summary>
		/// Builds on the double-predicate data with a third AlgorithmID, Predicate3. Both
		/// ISinglePredicateSData and IDoublePredicateSData are in its base list.
		/// </summary>
		protected interface ITriplePredicateSData : IDataStruct, IDoublePredicateSData, IPredicateSData, ISinglePredicateSData, IStaticData
		{
			AlgorithmID Predicate3 { get; }
		}

		protected interface ITrajectoryGeomPredicateSData : IDataStruct, IBaseGeomPredicateSData, IStaticData
		{
			int TrajectoryProviderId { get; }
			AlgorithmID Dx { get; }
			AlgorithmID Dy { get; }
		}

        /// <summary>
        /// Numeric settings such as Angle, Length, Velocity and StartOffset are AlgorithmID
        /// references, while the links to providers are plain int ids.
        /// </summary>
        protected interface ITrajectoryConstructorDDataSourceSData : IDataStruct, IStaticData
        {
            int TrajectoryProviderId { get; }
            int StartUniversalTargetProviderId { get; }
            bool FixedStartPosition { get; }
            AlgorithmID Angle { get; }
            bool LifeByParent { get; }
            AlgorithmID Length { get; }
            AlgorithmID Velocity { get; }
            bool IsBarier { get; }
            AlgorithmID StartOffset { get; }
        }

        protected interface ITwoUniversalTargetsSData : IDataStruct, IStaticData
        {
            int StartUniversalTargetProviderId { get; }
            int EndUniversalTargetProviderId { get; }
            bool FixedStartPosition { get; }
            bool FixedEndPosition { get; }
        }

        /// <summary>
        /// Adds a Velocity and a LifeTime algorithm, a UseLifeTime bool and StartOffset to the
        /// start and end targets of ITwoUniversalTargetsSData. TrimEnd is a fixed float rather than
        /// an AlgorithmID, and IsRelativeTrimEnd is a separate flag beside it.
        /// </summary>
        protected interface ITwoUniversalTargetsLineTrajectoryDDataSourceSData : IDataStruct, ITwoUniversalTargetsSData, IStaticData
        {
            int EaseCurveType { get; }
            AlgorithmID Velocity { get; }
            AlgorithmID LifeTime { get; }
            AlgorithmID StartOffset { get; }
            bool UseLifeTime { get; }
            float TrimEnd { get; }
            bool IsRelativeTrimEnd { get; }
        }

        protected interface IUniversalTargetDDataSourceSData : IDataStruct, IStaticData
        {
            int UnitProviderDDataId { get; }
        }

        protected interface IUniversalTargetConstructorDDataSourceSData : IDataStruct, IStaticData
        {
            int UniversalTargetProviderId { get; }
            int TrajectoryProviderId { get; }
            AlgorithmID Angle { get; }
            AlgorithmID Offset { get; }
        }

        protected interface IUntrustedSideCommand : IDataStruct, ICommand
        {
            bool Apply(IWorld world, DeltaTime offset);
        }
        
        /// <summary>
        /// Both IVariableModifierActionSData and IVariableModifierImpactSData use this type, so the
        /// action and impact forms read the same five fields. Operation is one of Set, Add or Mult.
        /// </summary>
        public interface IVariableModifierSData
        {
            ID<IVariablesSet> VariableId { get; }
            VariableModifyOperation Operation { get; }
            int Value { get; }
            ID<ICompiledFunctionData> FunctionId { get; }
            int UnitProviderId { get; }
        }

        /// <summary>
        /// Compares the int held for VariableId with Value using a CompareOperation, matching the
        /// int values that IVariablesSet stores.
        /// </summary>
        protected interface IVariableIsSData : IDataStruct, IPredicateSData, IStaticData
        {
            ID<IVariablesSet> VariableId { get; }
            CompareOperation Operation { get; }
            int Value { get; }
        }

        protected interface IVariableModifierActionSData : IDataStruct, IActionSData, IStaticData
        {
            IVariableModifierSData ModifyData { get; }
        }

        protected interface IVariableModifierImpactSData : IDataStruct, IImpactSData, IStaticData
        {
            IVariableModifierSData ModifyData { get; }
        }
	}

	public partial class Common
	{
		public enum InfluenceType
		{
			/// <summary>
			/// Входящие влияния
			/// </summary>
			Incoming,
			/// <summary>
			/// Исходящие влияния
			/// </summary>
			Outgoing,
		}

		public enum PingNotification : byte
		{
			Warning,
			Attack,
			Defence,
			Roshan,
		}

		/// <summary>
		/// TeleportBlink through Summon run from 0 to 28, so _COUNT is 29 and counts only those.
		/// ImpactImmunity is set equal to _COUNT, so the members from there to Revive run from 29
		/// to 34.
		/// </summary>
		public enum ImpactType
		{
			TeleportBlink,
			SingularityWind,
			DashPushPull,
			Jump,
			Knockback,
			Knockup,

			Stasis,
			Root,
			Stun,
			Silence,
			Blind,
			Charm,
			Panic,
			Fear,
			Taunt,

			Polymorph,

			CatchLethalDamage,
			DamageAmplify,
			DamageReduce,
			HealReduce,

			RpgParameterModifier,

			Hide,
			VisibleInBush,
			/// <summary>
			/// Невозможно управлять юнитом
			/// </summary>
			Uncontrollable,

			Invisibility,
			Invulnerability,

			/// <summary>
			/// Проверка SUBTRACT_STATUS_FROM_ALLY_TARGET
			/// </summary>
			Untargetable,
			/// <summary>
			/// Невосприимчивость к действию способностей
			/// </summary>
			Unaffectable,
			Summon,
			/// <summary>
			/// Use ToString
			/// </summary>
			_COUNT,
			/// <summary>
			/// Уменьшает количество значимых зарядов и время действия имеющихся
			/// </summary>
			ImpactImmunity = _COUNT,
			/// <summary>
			/// Иммунитет к статусам
			/// </summary>
			StatusImmunity,
			/// <summary>
			/// Произвольное изменение анимации юнита
			/// </summary>
			CustomAnimState,
			/// <summary>
			/// Возмодность кастовать способности
			/// </summary>
			AbilityCast,
			/// <summary>
			/// Запускает смерть цели по стандартному сценарию
			/// </summary>
			Death,
			/// <summary>
			/// Юнит может быть оживлен
			/// </summary>
			Revive,
			/// <summary>
			/// MAX is 35, one past Revive. A table that covers every ImpactType needs MAX entries,
			/// while one sized by _COUNT stops at Summon.
			/// </summary>
			MAX
		}

		/// <summary>
		/// Unknown is 255 while Fx and UI are 0 and 1, so default(VisualType) is Fx, not Unknown.
		/// </summary>
		public enum VisualType : byte
		{
			Unknown = 255,

			Fx = 0,
			UI = 1
		}

		/// <summary>
		/// Bit flags: Ally is 1, Enemy 2 and Self 4, while All and Neutral are both 3. For example,
		/// Ally | Self is 5, and (side &amp; UnitSide.Enemy) != 0 is false for that value.
		/// </summary>
		[Flags]
		public enum UnitSide
		{
			Ally  = 0x1,
			Enemy = 0x2,
			All   = Ally | Enemy,
			/// <summary>
			/// Either side: the name the client's ability targeting uses for All.
			/// </summary>
			Neutral = All,
			/// <summary>
			/// Непосредственно этот юнит
			/// </summary>
			Self  = 0x4
		}

		/// <summary>
		/// Explicit byte values from 0 to 12. Undefined is 0 and is therefore the default.
		/// </summary>
		public enum StrategyType : byte
		{
			Undefined = 0,
			NOP = 1,
			BrownianMotion = 2,
			ReturnToOrigin = 3,
			FindNearestTarget = 4,
			Tower = 5,
			Creep = 6,
			Chase = 7,
			StandAndShoot = 8,
			TemplateStrategy = 9,
			AiStrategy = 10,
			TemplateStrategyPveCompany = 11,
			AiStrategyWeakPreConfig = 12,
		}

		/// <summary>
		/// Adds a trajectory provider id, a list of DispatchFxActionData and an IsMaterial flag to
		/// IFatAlgorithmSData.
		/// </summary>
		protected interface ITDispatchSData : IDataStruct, IFatAlgorithmSData, IStaticData {
			int TrajectoryProviderId { get; }
			IList<DispatchFxActionData> DispatchFxActions { get; }
			bool IsMaterial { get; }
		}
		
		protected interface ITerminateSData : IDataStruct, IImpactSData, IStaticData
		{
			byte DeathAnimationId { get; }
			string Signal { get; }
		}

        protected enum RuneParameterFunction
        {
            Sum,
            Mult,
            Min,
            Max
        }

        /// <summary>
        /// All is 0, so an unset StatusState reads as All.
        /// </summary>
        protected enum StatusState : byte
        {
            All = 0,
            Positive = 1,
            Negative = 2
        }

        /// <summary>
        /// TriggerCheckAntagonism, TriggerCheckFlag, TriggerSummonOwnershipFlag and
        /// SpawnViewDirection each start with Ignore at 0, so the default value of any of them is
        /// Ignore.
        /// </summary>
        protected enum TriggerCheckAntagonism : byte
        {
            Ignore,
            Enemy,
            Ally,
            Neutral
        }

        protected enum TriggerCheckFlag : byte
        {
            Ignore,
            True,
            False
        }

        protected enum TriggerSummonOwnershipFlag : byte
        {
            Ignore,
            FirstIsOwner,
            SecondIsOwner
        }

        protected enum SpawnViewDirection : byte
        {
            Ignore,
            ViewOnCamera,
            Random,
            ToCaster,
            FromCaster,
            AsCaster
        }

        /// <summary>
        /// TimeToEnd is 0 and therefore the default. ITimeDDataSourceSData holds a value of this
        /// enum as SourceTimeParam.
        /// </summary>
        protected enum LifeTimeParam : byte
        {
            TimeToEnd,
            Age,
            TotalLifeTime
        }

        /// <summary>
        /// Set is 0, Add 1 and Mult 2. IVariableModifierSData reads a value of this enum as
        /// Operation.
        /// </summary>
        public enum VariableModifyOperation : byte
        {
            Set,
            Add,
            Mult,
        }

        /// <summary>
        /// Here EffectId is a UInt16, while IUIActionData holds EffectId as a ResourceID and adds a
        /// UIEffectType. Priority is a byte in both.
        /// </summary>
        public interface IUIObjectResData : Shared.BinarySerializer.IDataStruct, IResourceData
        {
            UInt16 EffectId { get; }
            Byte Priority { get; }
            Boolean ShowCounter { get; }
            Boolean ShowTimeline { get; }
        }

        protected interface IUIActionData
        {
            ResourceID EffectId { get; }
            UIEffectType EffectType { get; }
            Byte Priority { get; }
        }

        /// <summary>
        /// Unknown is 255 and StatusEffect is 0, so default(UIEffectType) is StatusEffect.
        /// </summary>
        public enum UIEffectType : byte
        {
            Unknown = 255,

            StatusEffect = 0,
            FullScreen = 1,
            UnitResource = 2
        }
	}
}
