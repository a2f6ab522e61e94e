/*
 * Part of Shared.Battle.Common: the entity domain, how a side represents the battle's entities.
 * The shared sources (UnitRepositorySource, DispatchRepositorySource) hold the entities' data,
 * created from the server's create messages. A side's repositories (EntityRepository) hold its
 * own entity objects over that data (a UnitWrapper or DispatchWrapper subclass), made when the
 * server announces the entity, and let them go once the entity is ready to be destroyed. The
 * wrappers give the shared entity interfaces (IUnit, IDispatch) over the data's components.
 */
using System;
using System.Collections.Generic;
using Geom2d;
using Shared.Battle.Components;
using Shared.Battle.LogicMessages;
using Shared.CommonData;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        /// <summary>
        /// Holds the three layers of entity handling as nested types. Sources own each entity's
        /// data, repositories own one side's wrapper objects built over that data, and wrappers
        /// expose the data's components through the shared entity interfaces. EntityDomain itself
        /// keeps no state.
        /// </summary>
        protected abstract class EntityDomain
        {
            protected EntityDomain()
            {
            }

            #region sources

            /// <summary>
            /// The data of one kind of entity, by id.
            /// </summary>
            public abstract class EntityRepositorySource<TIData, TData> : IEntityRepositorySource<TIData>
                where TIData : IEntityData
                where TData : EntityData, TIData
            {
                /// <summary>
                /// Lookup by id. It holds the same objects as mOrder, and Add and Remove keep the
                /// two in step, so Count, All and FindEntity always agree.
                /// </summary>
                private readonly Dictionary<ID<IEntity>, TData> mEntities = new Dictionary<ID<IEntity>, TData>();
                /// <summary>
                /// Keeps insertion order for All and ClearAll. Removing from this list searches it
                /// linearly, so each removal costs time in proportion to Count.
                /// </summary>
                private readonly List<TData> mOrder = new List<TData>();

                protected EntityRepositorySource()
                {
                }

                /// <summary>
                /// Raised after the data is in both collections, so a handler can already find it
                /// by id through FindEntity.
                /// </summary>
                public event Action<TIData> OnAdded;

                /// <summary>
                /// Raised while the data is still stored and not yet disposed, so handlers can
                /// still read its components and look it up by id.
                /// </summary>
                public event Action<TIData> OnBeforeRemove;

                public int Count
                {
                    get { return mOrder.Count; }
                }

                /// <summary>
                /// The entities in the order they were added.
                /// </summary>
                public ListEnumerable<TData> All
                {
                    get { return new ListEnumerable<TData>(mOrder); }
                }

                protected bool Contains(ID<IEntity> id)
                {
                    return mEntities.ContainsKey(id);
                }

                /// <summary>
                /// Precondition: the id is not present yet. Dictionary.Add throws on a duplicate
                /// key before mOrder is touched, so the collections stay consistent, but the caller
                /// sees an exception; the Construct methods check Contains first to avoid that.
                /// </summary>
                protected void Add(TData data)
                {
                    mEntities.Add(data.Id, data);
                    mOrder.Add(data);
                    var handler = OnAdded;
                    if (handler != null)
                        handler(data);
                }

                /// <summary>
                /// An unknown id is ignored and raises no event. For a known id the steps run in a
                /// fixed order: listeners are told, then the data leaves both collections, then it
                /// is disposed. Disposing last means handlers never see disposed data.
                /// </summary>
                public void Remove(ID<IEntity> id)
                {
                    TData data;
                    if (!mEntities.TryGetValue(id, out data))
                        return;

                    var handler = OnBeforeRemove;
                    if (handler != null)
                        handler(data);

                    mEntities.Remove(id);
                    mOrder.Remove(data);
                    data.Dispose();
                }

                public void ClearAll()
                {
                    // Copies to an array first because Remove edits mOrder, and enumerating a List
                    // while it changes throws. Each entity then goes through Remove, so
                    // OnBeforeRemove fires and Dispose runs for every one, in insertion order.
                    var all = mOrder.ToArray();
                    foreach (var data in all)
                        Remove(data.Id);
                }

                /// <summary>
                /// Gives the interface's view of the same lookup as FindEntity, typed as TIData.
                /// </summary>
                public TIData FindData(ID<IEntity> id)
                {
                    return FindEntity(id);
                }

                public TData FindEntity(ID<IEntity> id)
                {
                    TData data;
                    // A missing id gives null rather than throwing.
                    return mEntities.TryGetValue(id, out data) ? data : null;
                }
            }

            public sealed class UnitRepositorySource : EntityRepositorySource<IUnitData, UnitData>, IUnitRepositorySource
            {
                public UnitRepositorySource()
                {
                }

                /// <summary>
                /// Makes the unit's data; a second create of the same id is logged and dropped.
                /// </summary>
                public void Construct(ID<IEntity> id, IUnitDataProviderStatic data, Time creationTime, IWorld world)
                {
                    // The duplicate check keeps Add from throwing. The first data with the id is
                    // kept, and the new provider and creation time are ignored.
                    if (Contains(id))
                    {
                        Log.e("Unit {0} already exists", id);
                        return;
                    }
                    Add(new UnitData(id, data, creationTime, world));
                }
            }

            public sealed class DispatchRepositorySource : EntityRepositorySource<IDispatchData, DispatchData>, IDispatchRepositorySource
            {
                public DispatchRepositorySource()
                {
                }

                public void Construct(ID<IEntity> id, IDispatchDataProviderStatic data, Time creationTime, IWorld world)
                {
                    // Same duplicate rule as for units: the existing dispatch data stays, and a
                    // second create only logs.
                    if (Contains(id))
                    {
                        Log.e("Dispatch {0} already exists", id);
                        return;
                    }
                    Add(new DispatchData(id, data, creationTime, world));
                }
            }

            #endregion

            #region repositories

            /// <summary>
            /// A side's entities of one kind over the data of a source.
            /// </summary>
            public abstract class EntityRepository<TEntity, TIData, TData, TImpl>
                where TEntity : class, IEntity
                where TIData : IEntityData
                where TData : EntityData, TIData
                where TImpl : class, TEntity, IEntityImpl
            {
                /// <summary>
                /// May be null. Then DoConstruct relies on ConstructBaseEntity alone, and
                /// ClearDestroyed never removes data from a source.
                /// </summary>
                private readonly EntityRepositorySource<TIData, TData> mSource;
                /// <summary>
                /// A plain list, so Find scans it. Subclasses can read it, but OnAdded and
                /// OnBeforeRemove only fire for changes made through DoConstruct and Remove.
                /// </summary>
                protected readonly List<TImpl> mEntities = new List<TImpl>();

                protected EntityRepository(EntityRepositorySource<TIData, TData> source)
                {
                    mSource = source;
                }

                public event Action<TImpl> OnAdded;

                public event Action<TImpl> OnBeforeRemove;

                public ListEnumerable<TImpl> All
                {
                    get { return new ListEnumerable<TImpl>(mEntities); }
                }

                /// <summary>
                /// Scans in insertion order and returns the first wrapper whose id equals the given
                /// one, or null when none matches.
                /// </summary>
                public TImpl Find(ID<IEntity> id)
                {
                    for (int i = 0; i < mEntities.Count; ++i)
                    {
                        if (mEntities[i].Id == id)
                            return mEntities[i];
                    }
                    return null;
                }

                public int Count()
                {
                    return mEntities.Count;
                }

                /// <summary>
                /// The entity of the id: the one already made, or one made over the source's data
                /// (or, when the source has none, over ConstructBaseEntity's); null when there is
                /// no data.
                /// </summary>
                protected TImpl DoConstruct(ID<IEntity> id)
                {
                    // Makes construction idempotent per id. A repeated announcement returns the
                    // existing wrapper and does not raise OnAdded a second time.
                    var existing = Find(id);
                    if (existing != null)
                        return existing;

                    // The source's data takes priority. ConstructBaseEntity is only the fallback
                    // for ids the source does not hold, and data made that way is not added to the
                    // source here.
                    TData data = mSource != null ? mSource.FindEntity(id) : null;
                    if (data == null)
                        data = ConstructBaseEntity(id);
                    // When neither the source nor ConstructBaseEntity gives data, nothing is added
                    // and no event fires, so callers must handle a null result.
                    if (data == null)
                        return null;

                    var impl = ConstructEntityImpl(data);
                    // The wrapper is stored before OnAdded is raised, so handlers already see it
                    // in All and Find.
                    mEntities.Add(impl);
                    var handler = OnAdded;
                    if (handler != null)
                        handler(impl);
                    return impl;
                }

                protected abstract TData ConstructBaseEntity(ID<IEntity> id);

                protected abstract TImpl ConstructEntityImpl(TData baseEntity);

                /// <summary>
                /// Lets go of every entity that is ready to be destroyed; with removeSource its data
                /// leaves the source too.
                /// </summary>
                public void ClearDestroyed(bool removeSource)
                {
                    // Walks backwards so that RemoveAt(i) only shifts entries already visited. A
                    // forward loop would skip the entity that follows each removed one.
                    for (int i = mEntities.Count - 1; i >= 0; --i)
                    {
                        var impl = mEntities[i];
                        if (!impl.IsReadyToDestroy)
                            continue;

                        // The wrapper is destroyed before its data leaves the source. The source's
                        // OnBeforeRemove therefore runs when this repository no longer lists the
                        // wrapper, and the data is disposed only after the wrapper's Destroy has
                        // run.
                        Remove(i);
                        if (removeSource && mSource != null)
                            mSource.Remove(impl.Id);
                    }
                }

                /// <summary>
                /// Lets go of every entity; the source keeps the data.
                /// </summary>
                public void ClearAll()
                {
                    // Walks backwards for the same reason as ClearDestroyed. Each wrapper still
                    // goes through OnBeforeRemove, PrepareForDestroy and Destroy, while the source
                    // data is left untouched.
                    for (int i = mEntities.Count - 1; i >= 0; --i)
                        Remove(i);
                }

                /// <summary>
                /// Runs the steps in a fixed order: listeners, then the OnDestroying hook through
                /// PrepareForDestroy, then Destroy, and only then removal from the list. During all
                /// of these the entity is still visible through All and Find.
                /// </summary>
                private void Remove(int index)
                {
                    var impl = mEntities[index];
                    var handler = OnBeforeRemove;
                    if (handler != null)
                        handler(impl);
                    impl.PrepareForDestroy();
                    impl.Destroy();
                    mEntities.RemoveAt(index);
                }
            }

            #endregion

            #region wrappers

            /// <summary>
            /// A side's entity over its data.
            /// </summary>
            public abstract class EntityWrapper<TData> : IEntityImpl
                where TData : EntityData
            {
                /// <summary>
                /// Shared with the source. The wrapper never disposes it; the source's Remove does.
                /// </summary>
                private readonly TData mData;
                /// <summary>
                /// Set only by OnCreated; nothing in this class sets it back to false.
                /// </summary>
                private bool mCreated;

                protected EntityWrapper(TData data)
                {
                    mData = data;
                }

                public TData Data
                {
                    get { return mData; }
                }

                public ID<IEntity> Id
                {
                    get { return mData.Id; }
                }

                public abstract EntityType EntityType { get; }

                public abstract WorldType InWorld { get; }

                /// <summary>
                /// The default reads the component's current value on each call; subclasses can
                /// override it.
                /// </summary>
                public virtual Vector Position
                {
                    get { return mData.PositionComponent.Position; }
                }

                public virtual Rotation Direction
                {
                    get { return mData.PositionComponent.Rotation; }
                }

                /// <summary>
                /// Reads through the virtual properties, so a subclass that overrides Position or
                /// Direction changes this result too.
                /// </summary>
                public virtual void GetPositionDirection(out Vector position, out Rotation direction)
                {
                    position = Position;
                    direction = Direction;
                }

                public abstract IInterpolatedPosition Interpolation { get; }

                public ID<IMovementUser> CollisionCacheId
                {
                    get { return mData.CollisionCacheId; }
                }

                /// <summary>
                /// The entity's position component, where chunks put its position.
                /// </summary>
                public PositionComponent PositionComponent
                {
                    get { return mData.PositionComponent; }
                }

                IEntityData IEntityImpl.Data
                {
                    get { return mData; }
                }

                public IEntityCoreComponent CoreComponent
                {
                    get { return mData.CoreComponent; }
                }

                public IEntityTimeComponent TimeComponent
                {
                    get { return mData.TimeComponent; }
                }

                public IEntityRoleComponent RoleComponent
                {
                    get { return mData.RoleComponent; }
                }

                public IChangeableComponentManager ChangeableComponents
                {
                    get { return mData.ChangeableComponents; }
                }

                /// <summary>
                /// True once the subclass has built its parts (OnCreated).
                /// </summary>
                public bool IsCreated
                {
                    get { return mCreated; }
                }

                /// <summary>
                /// Reads the core component's flag on each call; ClearDestroyed polls it to decide
                /// which wrappers to let go.
                /// </summary>
                public virtual bool IsReadyToDestroy
                {
                    get { return mData.CoreComponent.IsReadyForDestroy; }
                }

                /// <summary>
                /// The subclass calls it at the end of its constructor.
                /// </summary>
                protected void OnCreated()
                {
                    mCreated = true;
                }

                /// <summary>
                /// Nothing runs per logic tick in an entity of this side: its state changes as the
                /// server's chunks are applied.
                /// </summary>
                public virtual void Tick()
                {
                }

                /// <summary>
                /// Hands the server's data to the entity's components manager, which tells whoever
                /// listens (they take their own references); the reference given is released.
                /// </summary>
                public void PushData(EntityUpdateMessage.UpdateMode updateMode, DeltaTime chunkLength, ByteArray data)
                {
                    // Release sits in finally, so the reference is let go even when ReceiveData
                    // throws, and the exception still propagates. A null data is passed to
                    // ReceiveData as it is and is skipped for release.
                    try
                    {
                        mData.ChangeableComponents.ReceiveData(updateMode, chunkLength, data);
                    }
                    finally
                    {
                        if (data != null)
                            data.Release();
                    }
                }

                /// <summary>
                /// Public entry used by the repository's Remove. It runs the OnDestroying hook, and
                /// the repository then calls Destroy, so subclasses get two hooks in that order.
                /// </summary>
                public void PrepareForDestroy()
                {
                    OnDestroying();
                }

                protected virtual void OnDestroying()
                {
                }

                public virtual void Destroy()
                {
                }

                public override string ToString()
                {
                    // The runtime type's name plus the id as ID renders itself, useful in logs
                    // such as the source's duplicate messages.
                    return GetType().Name + "[" + Id + "]";
                }
            }

            public abstract class UnitWrapper : EntityWrapper<UnitData>, IUnit, IBaseUnitImpl
            {
                /// <summary>
                /// Built once in the constructor over the static data's ActiveRunes array.
                /// </summary>
                private readonly RuneSet mRunes;

                protected UnitWrapper(UnitData data)
                    : base(data)
                {
                    mRunes = new RuneSet(data.StaticData.ActiveRunes);
                }

                public override EntityType EntityType
                {
                    get { return EntityType.Unit; }
                }

                /// <summary>
                /// Each of these properties reads the matching component of Data at call time; the
                /// wrapper caches nothing.
                /// </summary>
                public bool IsAlive { get { return Data.HealthComponent.IsAlive; } }
                public BattleTopology.PlayerRole Role { get { return Data.Role; } }
                public UnitClassValue ClassType { get { return Data.ClassType; } }
                public short DescriptionId { get { return Data.ModelComponent.DescriptionId; } }
                public short SkinId { get { return Data.ModelComponent.SkinId; } }
                public UnitAnimState State { get { return Data.AnimationStateComponent.State; } }
                public string AnimationName { get { return Data.AnimationStateComponent.AnimationName; } }
                public Single AnimationSpeed { get { return Data.AnimationStateComponent.Speed; } }
                public int MaxHealth { get { return Data.HealthComponent.MaxHealth; } }
                public int Health { get { return Data.HealthComponent.Health; } }
                public int Shield { get { return Data.HealthComponent.Shield; } }
                public float Speed { get { return Data.SpeedComponent.Speed; } }
                public float AttackSpeed { get { return Data.SpeedComponent.AttackSpeed; } }
                public float Size { get { return Data.ModelComponent.Size; } }
                public float VisibilityRadius { get { return Data.ParamSetComponent.VisibilityRadius; } }
                public IAbilitySet AbilitySet { get { return Data.AbilitiesComponent; } }
                public IUnitParams UnitParams { get { return Data.ParamSetComponent; } }
                public IActiveRunes ActiveRunes { get { return mRunes; } }
                public IUnitEquipment Equipment { get { return Data.EquipmentComponent; } }
                public IAggroComponent Aggro { get { return Data.AggroComponent; } }
                public bool IsInBush { get { return Data.ParamSetComponent.IsInBush; } }

                public IVisualObjectSetComponent VisualObjectsComponent { get { return Data.VisualObjectsComponent; } }
                public AbilitySetComponent AbilitiesComponent { get { return Data.AbilitiesComponent; } }

                /// <summary>
                /// The period the unit's next commands act in: here the entity's current chunk.
                /// </summary>
                public virtual TimeSpan CurrentIdlePeriod
                {
                    // Virtual, so a subclass can choose another period than the entity's current
                    // time chunk.
                    get { return Data.TimeComponent.CurTimeChunk; }
                }

                /// <summary>
                /// Alive, targetable, and seen by the role's team (or on it).
                /// </summary>
                public bool CanBeTargetFor(BattleTopology.PlayerRole role)
                {
                    // Dead or untargetable units are rejected first, for every role, including the
                    // unit's own team.
                    if (!IsAlive || Data.ParamSetComponent.Untargetable)
                        return false;
                    // Teammates qualify without a visibility check, while other teams need
                    // IsVisible(role). For example, if a unit of team 1 is not visible to team 2,
                    // a role of team 2 gets false and a role of team 1 gets true.
                    return role.TeamId == Role.TeamId || Data.ParamSetComponent.IsVisible(role);
                }

                public bool IsControlledBy(BattleTopology.PlayerRole role)
                {
                    // Compares the whole role with PlayerRole's ==, unlike CanBeTargetFor, which
                    // compares only the team ids.
                    return Role == role;
                }

                private sealed class RuneSet : IActiveRunes
                {
                    /// <summary>
                    /// Null means the unit has no active runes, and every query returns false.
                    /// </summary>
                    private readonly byte[] mRunes;

                    public RuneSet(byte[] runes)
                    {
                        mRunes = runes;
                    }

                    /// <summary>
                    /// Scans the array linearly and compares each byte with the int. For example,
                    /// with runes {3, 12}, IsRuneEnabled(12) is true, and IsRuneEnabled(268) is
                    /// false, since no byte can exceed 255.
                    /// </summary>
                    public bool IsRuneEnabled(int runeId)
                    {
                        if (mRunes == null)
                            return false;
                        for (int i = 0; i < mRunes.Length; ++i)
                        {
                            if (mRunes[i] == runeId)
                                return true;
                        }
                        return false;
                    }
                }
            }

            public abstract class DispatchWrapper : EntityWrapper<DispatchData>, IDispatch, IBaseDispatchImpl
            {
                protected DispatchWrapper(DispatchData data)
                    : base(data)
                {
                }

                public override EntityType EntityType
                {
                    get { return EntityType.Dispatch; }
                }

                /// <summary>
                /// The effect's resource data; not looked up on the client yet (null).
                /// </summary>
                public IDispatchResData EffectData
                {
                    get { return null; }
                }

                public UniversalTarget From { get { return Data.From; } }
                public UniversalTarget To { get { return Data.To; } }
                public ID<IEntity> CasterId { get { return Data.CasterId; } }

                public virtual float Progress
                {
                    // Virtual, so a subclass can derive progress in another way; the default reads
                    // the progress component on each call.
                    get { return Data.ProgressComponent.Progress; }
                }

                public virtual float ProgressSpeed
                {
                    get { return 0f; }
                }
            }

            #endregion
        }
    }
}
