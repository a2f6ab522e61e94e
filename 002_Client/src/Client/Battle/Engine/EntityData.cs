/*
 * Part of Shared.Battle.Common: the data of the battle's entities as both sides share it.
 * EntityData holds an entity's components (BaseComponent: a part of an entity with its owner);
 * those whose state the server sends are changeable components, kept by the entity's
 * ChangeableComponentManager in a fixed order. UnitData and DispatchData are the two kinds of
 * entity, with the static data they were created with.
 *
 * A chunk (the payload of a full EntityUpdateMessage) is: a uint mask of the components present
 * (bit i = component i of the entity's order, see UnitData and DispatchData), then each present
 * component's Serialize, in that order. SerializeChunk writes one, DeserializeChunk reads one.
 */
using System;
using System.Collections.Generic;
using Geom2d;
using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.CommonData;
using Shared.Pool;
using Shared.Protocol;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        /// <summary>
        /// Where an entity is over the chunk being shown: t runs from 0 (the chunk's start) to 1
        /// (its end).
        /// </summary>
        protected interface IPositionProvider
        {
            void GetPosition(float t, out Vector position, out Rotation direction);
            Rotation Direction { get; }
            Vector ChunkPath { get; }
        }

        /// <summary>
        /// Extends the manager contract with the receive event and chunk reading;
        /// ChangeableComponentManager is the implementation that entities hold.
        /// </summary>
        protected interface IChangeableComponentManagerEx : IChangeableComponentManager
        {
            /// <summary>
            /// Raised when the server's data for the entity arrives, before it is applied.
            /// </summary>
            event Action<EntityUpdateMessage.UpdateMode, DeltaTime, ByteArray> OnReceiveData;

            /// <summary>
            /// Reads a chunk into the components and marks those it holds as changed; takes over
            /// the reference it is given.
            /// </summary>
            void DeserializeChunk(ByteArray data);
        }

        protected interface IBaseUnitImpl
        {
            IVisualObjectSetComponent VisualObjectsComponent { get; }
            AbilitySetComponent AbilitiesComponent { get; }
        }

        protected interface IBaseDispatchImpl
        {
            ID<IEntity> CasterId { get; }
        }

        /// <summary>
        /// A part of an entity. Components a pool hands out are set up with Init and given back
        /// with Release (or when the pool is reset for reuse); DeInit clears them.
        /// </summary>
        protected abstract class BaseComponent<TOwner> : IComponent<TOwner>, ICollectableWeek, IReleasable
            where TOwner : class, IEntityData
        {
            /// <summary>
            /// Null while the component has no owner; Release uses this to decide whether DeInit
            /// still has to run.
            /// </summary>
            private TOwner mOwner;

            protected BaseComponent()
            {
            }

            public TOwner Owner
            {
                get { return mOwner; }
            }

            /// <summary>
            /// Protected, so only subclasses set the owner; ChangeableComponent does it from its
            /// constructor, so changeable components have an owner from the moment they exist.
            /// </summary>
            protected void Init(TOwner owner)
            {
                mOwner = owner;
            }

            /// <summary>
            /// Overrides must call this base, because it is what clears the owner; if the owner
            /// stayed set, every later Release or pool Reset would run DeInit again.
            /// </summary>
            protected virtual void DeInit()
            {
                mOwner = null;
            }

            /// <summary>
            /// Does nothing when no owner is set, so a second Release after DeInit has cleared the
            /// owner does not run DeInit twice.
            /// </summary>
            public void Release()
            {
                if (mOwner != null)
                    DeInit();
            }

            /// <summary>
            /// Explicit implementation that routes the pool's Reset to Release, so a reset pool and
            /// a direct Release end in the same DeInit.
            /// </summary>
            void ICollectableWeek.Reset()
            {
                Release();
            }
        }

        /// <summary>
        /// A component whose state the server sends: it reads and writes that state, remembers
        /// that it changed until ClearChanged, and reports itself to the entity's listener.
        /// </summary>
        protected abstract class ChangeableComponent<TOwner> : BaseComponent<TOwner>, IChangeableComponent<TOwner>, IChangeableComponentState
            where TOwner : class, IEntityData
        {
            protected ChangeableComponent(TOwner owner)
            {
                Init(owner);
            }

            /// <summary>
            /// Set by MarkChanged and by a chunk read (OnRead), cleared only through ClearChanged;
            /// SerializeChunk(false) and ProcessChangedComponents pick components by this flag.
            /// </summary>
            public bool IsChanged { get; private set; }

            public void MarkChanged()
            {
                IsChanged = true;
            }

            /// <summary>
            /// The setter of IsChanged is private, so an override has to call this base or the flag
            /// stays set and the component keeps being refreshed and sent.
            /// </summary>
            public virtual void ClearChanged()
            {
                IsChanged = false;
            }

            /// <summary>
            /// Called by ProcessChangedComponents with the manager's listener, and only while
            /// IsChanged is true.
            /// </summary>
            public abstract void Refresh(IEntityEventListener listener);

            /// <summary>
            /// One method serves both directions: the manager passes a DataReader when reading a
            /// chunk and a ProtocolWriter when writing one, so an implementation must visit the
            /// same fields in the same order for both. The manager ignores the returned bool.
            /// </summary>
            public abstract bool Serialize(IBinarySerializer saver);

            /// <summary>
            /// Called after a chunk set the component's state.
            /// </summary>
            protected virtual void OnDeserialized()
            {
            }

            /// <summary>
            /// Explicit, so only the manager's read path calls it. The flag is set before the hook
            /// runs, so OnDeserialized already sees IsChanged as true.
            /// </summary>
            void IChangeableComponentState.OnRead()
            {
                MarkChanged();
                OnDeserialized();
            }
        }

        /// <summary>
        /// A changeable component of any entity.
        /// </summary>
        protected abstract class EntityComponent : ChangeableComponent<EntityData>, IComponent<IEntityData>
        {
            protected EntityComponent(EntityData owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Explicit implementation that exposes the typed owner through the untyped component
            /// interface.
            /// </summary>
            IEntityData IComponent<IEntityData>.Owner
            {
                get { return Owner; }
            }
        }

        /// <summary>
        /// A changeable component of a unit.
        /// </summary>
        protected abstract class UnitComponent : ChangeableComponent<UnitData>, IComponent<IUnitData>, IComponent<IEntityData>
        {
            protected UnitComponent(UnitData owner)
                : base(owner)
            {
            }

            /// <summary>
            /// The same owner is exposed both as a unit and, below, as a plain entity, so code that
            /// only knows IComponent of either interface reaches it.
            /// </summary>
            IUnitData IComponent<IUnitData>.Owner
            {
                get { return Owner; }
            }

            IEntityData IComponent<IEntityData>.Owner
            {
                get { return Owner; }
            }
        }

        /// <summary>
        /// A changeable component of a dispatch.
        /// </summary>
        protected abstract class DispatchComponent : ChangeableComponent<DispatchData>, IComponent<IDispatchData>, IComponent<IEntityData>
        {
            protected DispatchComponent(DispatchData owner)
                : base(owner)
            {
            }

            /// <summary>
            /// As for units: the owner is exposed as a dispatch and as a plain entity.
            /// </summary>
            IDispatchData IComponent<IDispatchData>.Owner
            {
                get { return Owner; }
            }

            IEntityData IComponent<IEntityData>.Owner
            {
                get { return Owner; }
            }
        }

        /// <summary>
        /// Keeps an entity's changeable components in the order they were added; a component's
        /// index in that list is its bit in the chunk mask, and both chunk reading and chunk
        /// writing walk the list in that order.
        /// </summary>
        protected sealed class ChangeableComponentManager : IChangeableComponentManagerEx
        {
            /// <summary>
            /// One reader per thread, created on first use in DeserializeChunk and shared by every
            /// manager that reads chunks on that thread.
            /// </summary>
            [ThreadStatic]
            private static DataReader sReader;

            private readonly List<IChangeableComponent> mComponents = new List<IChangeableComponent>();
            /// <summary>
            /// Never null: it starts as the void listener and the setter swaps null for it, so
            /// Refresh always receives a usable listener.
            /// </summary>
            private IEntityEventListener mListener = VoidEntityEventListener.Instance;

            public ChangeableComponentManager()
            {
            }

            public event Action<EntityUpdateMessage.UpdateMode, DeltaTime, ByteArray> OnReceiveData;

            /// <summary>
            /// Components in chunk order.
            /// </summary>
            public IEnumerable<IChangeableComponent> Components
            {
                get { return mComponents; }
            }

            public IEntityEventListener Listener
            {
                get { return mListener; }
                set { mListener = value ?? VoidEntityEventListener.Instance; }
            }

            /// <summary>
            /// Adds the next component of the chunk order (at most 32).
            /// </summary>
            public void Add(IChangeableComponent component)
            {
                // The mask is a uint with one bit per component. In C#, 1u << 32 equals 1u,
                // because a uint's shift count is taken mod 32, so a 33rd component would share
                // bit 0 with the first.
                DBG.Diagnostics.Assert(mComponents.Count < 32, "Too many changeable components");
                mComponents.Add(component);
            }

            /// <summary>
            /// Only raises OnReceiveData; nothing is read or applied here, and the data is neither
            /// released nor kept. The handler is copied to a local so an unsubscribe between the
            /// check and the call cannot leave it null.
            /// </summary>
            public void ReceiveData(EntityUpdateMessage.UpdateMode mode, DeltaTime chunkLength, ByteArray data)
            {
                var handler = OnReceiveData;
                if (handler != null)
                    handler(mode, chunkLength, data);
            }

            /// <summary>
            /// Reads the mask, then for each set bit i below the component count lets component i
            /// read itself and marks it changed; bits at or above the count are ignored. Example:
            /// mask 10 (binary 1010) reads components 1 and 3, which are time and health on a unit
            /// and time and progress on a dispatch. A null chunk returns without touching any
            /// component.
            /// </summary>
            public void DeserializeChunk(ByteArray data)
            {
                if (data == null)
                    return;

                // Created lazily, because a thread-static field has its own value on every thread
                // and starts out null on each one.
                if (sReader == null)
                    sReader = new DataReader(new ModelFactory(), false);

                var reader = sReader;
                try
                {
                    // Starts reading at offset 0 of the chunk, where the mask is.
                    reader.Reset(data, 0);
                    uint mask = 0;
                    // On a reader, Add fills the value from the data; the writer path uses the
                    // same call to write it.
                    reader.Add(ref mask);
                    for (int i = 0; i < mComponents.Count; ++i)
                    {
                        if ((mask & (1u << i)) == 0)
                            continue;

                        var component = mComponents[i];
                        component.Serialize(reader);
                        // A component that does not implement this interface is still read, but it
                        // is neither marked changed nor told that it was read.
                        var changeable = component as IChangeableComponentState;
                        if (changeable != null)
                            changeable.OnRead();
                    }
                }
                finally
                {
                    // Runs even when a component's read throws: the reader lets go of the data and
                    // the chunk is released, so the caller must not use the ByteArray after this
                    // call in any case.
                    reader.Reset();
                    data.Release();
                }
            }

            /// <summary>
            /// Writes a chunk of all the components (full) or of the changed ones.
            /// </summary>
            public ByteArray SerializeChunk(bool full)
            {
                // Example: with full false and only components 2 and 4 changed, the mask is 20
                // (binary 10100) and position then speed follow it. With full true, a unit's 16
                // components give 65535 (0xFFFF) and a dispatch's 4 give 15.
                uint mask = 0;
                for (int i = 0; i < mComponents.Count; ++i)
                {
                    if (full || mComponents[i].IsChanged)
                        mask |= 1u << i;
                }

                // A new writer for each call. The changed flags are left as they are, so clearing
                // them is up to ClearChangedComponents.
                var writer = new ProtocolWriter();
                writer.Add(ref mask);
                for (int i = 0; i < mComponents.Count; ++i)
                {
                    if ((mask & (1u << i)) != 0)
                        mComponents[i].Serialize(writer);
                }
                return writer.GetByteData();
            }

            /// <summary>
            /// Walks in chunk order and refreshes only flagged components; it has to run before
            /// ClearChangedComponents, which would otherwise leave nothing flagged.
            /// </summary>
            public void ProcessChangedComponents()
            {
                for (int i = 0; i < mComponents.Count; ++i)
                {
                    if (mComponents[i].IsChanged)
                        mComponents[i].Refresh(mListener);
                }
            }

            /// <summary>
            /// Clears every component's flag, not only those that were flagged.
            /// </summary>
            public void ClearChangedComponents()
            {
                for (int i = 0; i < mComponents.Count; ++i)
                    mComponents[i].ClearChanged();
            }
        }

        /// <summary>
        /// What the manager tells a component it read.
        /// </summary>
        protected interface IChangeableComponentState
        {
            /// <summary>
            /// Called by the manager right after a component has read its state from a chunk.
            /// </summary>
            void OnRead();
        }

        /// <summary>
        /// Base of every entity's data: id, creation time, role and the core and time components,
        /// plus the manager that orders the changeable ones. Subclasses create their own components
        /// and add them to the manager in their constructors, and that Add order is the chunk bit
        /// order.
        /// </summary>
        protected abstract class EntityData : IEntityData
        {
            private readonly ID<IEntity> mId;
            private readonly Time mCreationTime;
            private readonly ChangeableComponentManager mChangeableComponents = new ChangeableComponentManager();
            /// <summary>
            /// Neither subclass adds this component to the manager, so the role is not carried in
            /// chunks; it stays what was given at creation and is read through ControlledBy.
            /// </summary>
            private readonly EntityRoleComponent mRoleComponent;

            protected EntityData(ID<IEntity> id, BattleTopology.PlayerRole role, Time creationTime)
            {
                mId = id;
                mCreationTime = creationTime;
                mRoleComponent = new EntityRoleComponent(role);
                // Core and time are created here, but the subclasses add them to the manager
                // first, which gives them bits 0 and 1 in both kinds of entity.
                CoreComponent = new EntityCoreComponent(this);
                TimeComponent = new EntityTimeComponent(this, creationTime);
            }

            public ID<IEntity> Id
            {
                get { return mId; }
            }

            public Time CreationTime
            {
                get { return mCreationTime; }
            }

            /// <summary>
            /// Invalid for an entity without a collision body; UnitData overrides it with its
            /// body's id.
            /// </summary>
            public virtual ID<IMovementUser> CollisionCacheId
            {
                get { return ID<IMovementUser>.Invalid; }
            }

            public BattleTopology.PlayerRole ControlledBy
            {
                get { return mRoleComponent.Role; }
            }

            public EntityCoreComponent CoreComponent { get; private set; }

            public EntityTimeComponent TimeComponent { get; private set; }

            public EntityRoleComponent RoleComponent
            {
                get { return mRoleComponent; }
            }

            public abstract PositionComponent PositionComponent { get; }

            public ChangeableComponentManager ChangeableComponents
            {
                get { return mChangeableComponents; }
            }

            IChangeableComponentManager IEntityData.ChangeableComponentManager
            {
                get { return mChangeableComponents; }
            }

            /// <summary>
            /// Always null in this data; only the untrusted owner, supplied by the subclass, is
            /// exposed.
            /// </summary>
            IEntity IEntityData.TrustedOwner
            {
                get { return null; }
            }

            IEntity IEntityData.UntrustedOwner
            {
                get { return UntrustedEntity; }
            }

            protected abstract IEntity UntrustedEntity { get; }

            /// <summary>
            /// Passing null gives the void listener, through the manager's setter.
            /// </summary>
            public void SetComponentEventListener(IEntityEventListener eventListener)
            {
                mChangeableComponents.Listener = eventListener;
            }

            /// <summary>
            /// Builds the create message from data that was fixed at creation, unlike chunks, which
            /// carry the changing state.
            /// </summary>
            public abstract LogicMessage SerializeStaticData();

            /// <summary>
            /// The entity leaves the battle: what it holds outside itself is let go.
            /// </summary>
            public virtual void Dispose()
            {
            }
        }

        /// <summary>
        /// Chunk order: 0 core, 1 time, 2 position, 3 health, 4 speed, 5 model, 6 animation state,
        /// 7 parameters, 8 class type, 9 aggro, 10 auto-attack aim, 11 equipment, 12 visual
        /// objects, 13 abilities, 14 control, 15 ping.
        /// </summary>
        protected class UnitData : EntityData, IUnitData
        {
            private readonly IUnitDataProviderStatic mStaticData;
            private readonly CollisionBody mCollisionBody;

            /// <summary>
            /// World may be null: the abilities then get no unit description and the collision body
            /// no movement. Each component is created and then added in the order of the summary
            /// above; moving an Add moves that component's bit in every chunk.
            /// </summary>
            public UnitData(ID<IEntity> id, IUnitDataProviderStatic data, Time creationTime, IWorld world)
                : base(id, data.Role, creationTime)
            {
                mStaticData = new UnitStaticData(data);

                PositionComponent = new PositionComponent(this);
                HealthComponent = new UnitHealthComponent(this);
                SpeedComponent = new UnitSpeedComponent(this);
                ModelComponent = new UnitModelComponent(this, data.DescriptionId, data.SkinId);
                AnimationStateComponent = new UnitAnimationStateComponent(this);
                ParamSetComponent = new UnitParamSetComponent(this);
                ClassTypeComponent = new UnitClassTypeComponent(this, data.ClassType);
                AggroComponent = new AggroComponent(this);
                AutoattackAimComponent = new AutoattackAimComponent(this);
                EquipmentComponent = new UnitEquipmentComponent(this, data.EquipLevels);
                VisualObjectsComponent = new VisualObjectSetComponent(this);
                AbilitiesComponent = new AbilitySetComponent(this, world != null ? world.Descriptions.GetUnitDescription(data.DescriptionId) : null);
                ControlComponent = new UnitControlComponent(this);
                PingComponent = new UnitPingComponent(this);

                var components = ChangeableComponents;
                components.Add(CoreComponent);
                components.Add(TimeComponent);
                components.Add(PositionComponent);
                components.Add(HealthComponent);
                components.Add(SpeedComponent);
                components.Add(ModelComponent);
                components.Add(AnimationStateComponent);
                components.Add(ParamSetComponent);
                components.Add(ClassTypeComponent);
                components.Add(AggroComponent);
                components.Add(AutoattackAimComponent);
                components.Add(EquipmentComponent);
                components.Add(VisualObjectsComponent);
                components.Add(AbilitiesComponent);
                components.Add(ControlComponent);
                components.Add(PingComponent);

                // Created after the components because it reads the model's size and the position
                // component's position.
                mCollisionBody = new CollisionBody(world != null ? world.Movement : null, data.Role.TeamId, ModelComponent.Size, PositionComponent.Position);
            }

            /// <summary>
            /// The same value as ControlledBy, taken from the role component.
            /// </summary>
            public BattleTopology.PlayerRole Role
            {
                get { return ControlledBy; }
            }

            public UnitClassValue ClassType
            {
                get { return ClassTypeComponent.ClassType; }
            }

            /// <summary>
            /// Null, as for every entity here; the client's unit is UntrustedOwner.
            /// </summary>
            IUnit IUnitData.TrustedOwner
            {
                get { return null; }
            }

            /// <summary>
            /// The client's unit over this data.
            /// </summary>
            public IUnit UntrustedOwner { get; set; }

            protected override IEntity UntrustedEntity
            {
                get { return UntrustedOwner; }
            }

            public IUnitDataProviderStatic StaticData
            {
                get { return mStaticData; }
            }

            /// <summary>
            /// Taken from the collision body, so units take part in the collision cache while the
            /// base value is Invalid.
            /// </summary>
            public override ID<IMovementUser> CollisionCacheId
            {
                get { return mCollisionBody.CollisionCacheId; }
            }

            public CollisionBody CollisionBody
            {
                get { return mCollisionBody; }
            }

            /// <summary>
            /// Get-only auto-property, set once in the constructor; it overrides the abstract base
            /// property so base code reaches the unit's position.
            /// </summary>
            public override PositionComponent PositionComponent { get; }
            public UnitHealthComponent HealthComponent { get; private set; }
            public UnitSpeedComponent SpeedComponent { get; private set; }
            public UnitModelComponent ModelComponent { get; private set; }
            public UnitAnimationStateComponent AnimationStateComponent { get; private set; }
            public UnitParamSetComponent ParamSetComponent { get; private set; }
            public UnitClassTypeComponent ClassTypeComponent { get; private set; }
            public AggroComponent AggroComponent { get; private set; }
            public AutoattackAimComponent AutoattackAimComponent { get; private set; }
            public UnitEquipmentComponent EquipmentComponent { get; private set; }
            public VisualObjectSetComponent VisualObjectsComponent { get; private set; }
            public AbilitySetComponent AbilitiesComponent { get; private set; }
            public UnitControlComponent ControlComponent { get; private set; }
            public UnitPingComponent PingComponent { get; private set; }

            /// <summary>
            /// The parameter set component itself serves as the unit's parameters.
            /// </summary>
            public IUnitParams UnitParams
            {
                get { return ParamSetComponent; }
            }

            public float Speed
            {
                get { return SpeedComponent.Speed; }
            }

            public float Size
            {
                get { return ModelComponent.Size; }
            }

            /// <summary>
            /// Class type, description, skin and equipment levels come from the components as they
            /// are now; abilities, runes and the summoner's power come from the copy taken at
            /// creation.
            /// </summary>
            public override LogicMessage SerializeStaticData()
            {
                return UnitCreateMessage.Construct(Id, CreationTime, Role, ClassType, ModelComponent.DescriptionId, ModelComponent.SkinId,
                    mStaticData.Abilities, mStaticData.ActiveRunes, EquipmentComponent.Levels, mStaticData.SummonersPowerId);
            }

            /// <summary>
            /// Disposes the collision body before running the base Dispose.
            /// </summary>
            public override void Dispose()
            {
                mCollisionBody.Dispose();
                base.Dispose();
            }

            /// <summary>
            /// A copy of the creation data: the create message goes back to its pool.
            /// </summary>
            private sealed class UnitStaticData : IUnitDataProviderStatic
            {
                public UnitStaticData(IUnitDataProviderStatic src)
                {
                    Role = src.Role;
                    ClassType = src.ClassType;
                    DescriptionId = src.DescriptionId;
                    SkinId = src.SkinId;
                    Abilities = src.Abilities;
                    ActiveRunes = src.ActiveRunes;
                    EquipLevels = src.EquipLevels;
                    SummonersPowerId = src.SummonersPowerId;
                }

                public BattleTopology.PlayerRole Role { get; private set; }
                public UnitClassValue ClassType { get; private set; }
                public short DescriptionId { get; private set; }
                public short SkinId { get; private set; }
                public IAbilitySetData Abilities { get; private set; }
                public byte[] ActiveRunes { get; private set; }
                public byte[] EquipLevels { get; private set; }
                public short SummonersPowerId { get; private set; }
            }
        }

        /// <summary>
        /// Chunk order: 0 core, 1 time, 2 position, 3 progress.
        /// </summary>
        protected class DispatchData : EntityData, IDispatchData
        {
            private readonly ResourceID mEffectId;
            private readonly UniversalTarget mFrom;
            private readonly UniversalTarget mTo;

            /// <summary>
            /// The role has to be known before the base constructor runs, so it is worked out by
            /// the static CasterRole from the caster the dispatch starts from.
            /// </summary>
            public DispatchData(ID<IEntity> id, IDispatchDataProviderStatic data, Time creationTime, IWorld world)
                : base(id, CasterRole(data, world), creationTime)
            {
                mEffectId = data.EffectId;
                mFrom = data.From;
                mTo = data.To;

                PositionComponent = new DispatchPositionComponent(this);
                ProgressComponent = new DispatchProgressComponent(this);

                var components = ChangeableComponents;
                components.Add(CoreComponent);
                components.Add(TimeComponent);
                components.Add(PositionComponent);
                components.Add(ProgressComponent);
            }

            /// <summary>
            /// Returns the caster unit's role, or InvalidRole when there is no world, when From is
            /// not an entity, or when no unit has that id.
            /// </summary>
            private static BattleTopology.PlayerRole CasterRole(IDispatchDataProviderStatic data, IWorld world)
            {
                if (world != null && data.From.HasEntity)
                {
                    var caster = world.FindUnit(data.From.TargetAsEntity);
                    if (caster != null)
                        return caster.Role;
                }
                return BattleTopology.PlayerRole.InvalidRole;
            }

            public ResourceID EffectId { get { return mEffectId; } }
            public UniversalTarget From { get { return mFrom; } }
            public UniversalTarget To { get { return mTo; } }

            /// <summary>
            /// The unit that sent the dispatch: the entity it starts from.
            /// </summary>
            public ID<IEntity> CasterId
            {
                // Taken from From, the same target that CasterRole looks up.
                get { return mFrom.TargetAsEntity; }
            }

            IDispatch IDispatchData.TrustedOwner
            {
                get { return null; }
            }

            public IDispatch UntrustedOwner { get; set; }

            protected override IEntity UntrustedEntity
            {
                get { return UntrustedOwner; }
            }

            /// <summary>
            /// Set once in the constructor to a dispatch position component, which the base reaches
            /// through the abstract property.
            /// </summary>
            public override PositionComponent PositionComponent { get; }

            public DispatchProgressComponent ProgressComponent { get; private set; }

            /// <summary>
            /// Unlike the unit, the dispatch's create message only uses values stored at creation:
            /// id, time, effect and both targets.
            /// </summary>
            public override LogicMessage SerializeStaticData()
            {
                return DispatchCreateMessage.Construct(Id, CreationTime, mEffectId, mFrom, mTo);
            }
        }
    }
}
