/*
 * Part of Shared.Battle.Common: the battle's geometry as a side sees it. BaseCircleObjectSet finds
 * the units whose bodies (circles of their size) meet a region; GeometryManager measures distances
 * between entities and to the edge of unit bodies; ObjectSelector picks units by class, side or
 * any predicate; Movement keeps the bodies the world moves (a circle per unit, for its team) and
 * the areas made passable or not. The world has no obstacles here: the map data gives no
 * navigation mesh yet, so a move goes where it is asked and the server corrects it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Geom2d;
using Shared.Battle.ObjectSelectors;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        /// <summary>
        /// Units as circles of their size at their positions.
        /// </summary>
        protected class BaseCircleObjectSet<TUnit>
            where TUnit : class, IUnit
        {
            /// <summary>
            /// The shared unit list. Select reads it again each time its sequence is walked, so the
            /// result reflects the units present at enumeration time, not when Select was called.
            /// </summary>
            private readonly IEntityEnumerator<IUnit> mUnits;

            public BaseCircleObjectSet(IEntityEnumerator<IUnit> units)
            {
                mUnits = units;
            }

            /// <summary>
            /// The units whose bodies meet the circle.
            /// </summary>
            public IEnumerable<TUnit> Select(Circle region)
            {
                var all = mUnits.All;
                for (int i = 0; i < all.Count; ++i)
                {
                    // The list holds every IUnit, so units that are not a TUnit are skipped here.
                    // The set yields only that kind.
                    var unit = all[i] as TUnit;
                    if (unit == null)
                        continue;
                    // The unit's body is a circle of radius Size around its Position. A unit can
                    // therefore be yielded when its body reaches into the region even though its
                    // centre lies outside it.
                    if (region.Intersect(new Circle(unit.Position, unit.Size)))
                        yield return unit;
                }
            }
        }

        protected class GeometryManager<TUnit> : IGeometryManagerInt<TUnit>
            where TUnit : class, IUnit
        {
            /// <summary>
            /// Units are looked up first and dispatches second. A unit with a given id hides a
            /// dispatch with the same id.
            /// </summary>
            private readonly IEntityEnumerator<IUnit> mUnits;
            /// <summary>
            /// This may be null; FindEntity then searches units alone.
            /// </summary>
            private readonly IEntityEnumerator<IDispatch> mDispatches;
            /// <summary>
            /// Built over the same unit list as mUnits, so geometric selection and distance lookups
            /// see the same units.
            /// </summary>
            private readonly BaseCircleObjectSet<TUnit> mGeomSelector;

            public GeometryManager(IEntityEnumerator<IUnit> units, IEntityEnumerator<IDispatch> dispatches)
            {
                mUnits = units;
                mDispatches = dispatches;
                mGeomSelector = new BaseCircleObjectSet<TUnit>(units);
            }

            public BaseCircleObjectSet<TUnit> GeomSelector
            {
                get { return mGeomSelector; }
            }

            /// <summary>
            /// Recomputed by a full scan on every read. It gives 0 when there are no units, and it
            /// is never below 0 even if a size is negative.
            /// </summary>
            public float MaxUnitSize
            {
                get
                {
                    float max = 0f;
                    var all = mUnits.All;
                    for (int i = 0; i < all.Count; ++i)
                        max = Math.Max(max, all[i].Size);
                    return max;
                }
            }

            private IEntity FindEntity(ID<IEntity> id)
            {
                IEntity entity = mUnits.Find(id);
                if (entity == null && mDispatches != null)
                    entity = mDispatches.Find(id);
                return entity;
            }

            /// <summary>
            /// A missing entity on either side gives float.MaxValue. A caller comparing the result
            /// with a range then treats it as out of range rather than failing.
            /// </summary>
            public float Distance(ID<IEntity> u1, ID<IEntity> u2)
            {
                var e1 = FindEntity(u1);
                var e2 = FindEntity(u2);
                if (e1 == null || e2 == null)
                    return float.MaxValue;
                return Vector.Distance(e1.Position, e2.Position);
            }

            public float Distance(Vector position, ID<IEntity> unit)
            {
                return Distance(position, FindEntity(unit));
            }

            public float Distance(Vector position, IEntity entity)
            {
                return entity == null ? float.MaxValue : Vector.Distance(position, entity.Position);
            }

            /// <summary>
            /// Squared distance, which avoids the square root. For example, an entity offset by (3,
            /// 4) gives 25, not 5, so callers must compare it with a squared range.
            /// </summary>
            public float Distance2(Vector position, ID<IEntity> unit)
            {
                return Distance2(position, FindEntity(unit));
            }

            public float Distance2(Vector position, IEntity entity)
            {
                return entity == null ? float.MaxValue : (position - entity.Position).Magnitude2();
            }

            /// <summary>
            /// The second id is looked up among units only, because a body needs a Size. An id that
            /// belongs only to a dispatch gives float.MaxValue. The first id may be a unit or a
            /// dispatch.
            /// </summary>
            public float DistanceToUnitBody(ID<IEntity> u1, ID<IEntity> sizedUnit)
            {
                var e1 = FindEntity(u1);
                var sized = mUnits.Find(sizedUnit);
                if (e1 == null || sized == null)
                    return float.MaxValue;
                return DistanceToUnitBody(e1.Position, sized);
            }

            /// <summary>
            /// From the position to the edge of the unit's body; 0 inside it.
            /// </summary>
            public float DistanceToUnitBody(Vector position, IUnit sizedUnit)
            {
                if (sizedUnit == null)
                    return float.MaxValue;
                // Centre distance minus body radius, clamped at 0. A point 5 away from a unit of
                // size 2 gives 3; a point 1.5 away gives 0.
                return Math.Max(0f, Vector.Distance(position, sizedUnit.Position) - sizedUnit.Size);
            }

            public float DistanceToUnitBody(IUnit u1, IUnit sizedUnit)
            {
                // A null sizedUnit is left to the overload called next, which also returns
                // float.MaxValue.
                if (u1 == null)
                    return float.MaxValue;
                return DistanceToUnitBody(u1.Position, sizedUnit);
            }

            public IEnumerable<IUnit> SelectUnitsInRegion(Circle region)
            {
                // Yields each unit again so the TUnit sequence is exposed as IUnit. The explicit
                // interface member below returns the typed sequence directly.
                foreach (var unit in mGeomSelector.Select(region))
                    yield return unit;
            }

            IEnumerable<TUnit> IGeometryManagerInt<TUnit>.SelectUnitsInRegion(Circle region)
            {
                return mGeomSelector.Select(region);
            }
        }

        protected class ObjectSelector<TUnit> : IObjectSelector<TUnit>
            where TUnit : class, IUnit
        {
            private readonly IEntityEnumerator<TUnit> mUnits;

            public ObjectSelector(IEntityEnumerator<TUnit> units)
            {
                mUnits = units;
            }

            /// <summary>
            /// Each read copies the units into a new list. Callers get a snapshot that does not
            /// change as units come and go, at the cost of one allocation per read.
            /// </summary>
            public ReadOnlyCollection<TUnit> Units
            {
                get
                {
                    var list = new List<TUnit>();
                    foreach (var unit in mUnits.All)
                        list.Add(unit);
                    return list.AsReadOnly();
                }
            }

            /// <summary>
            /// Lazy: pred runs only while the caller enumerates, against the units present at that
            /// moment.
            /// </summary>
            public IEnumerable<TUnit> SelectUnits(Predicate<TUnit> pred)
            {
                foreach (var unit in mUnits.All)
                {
                    if (pred(unit))
                        yield return unit;
                }
            }

            /// <summary>
            /// Absolute: units of exactly the mask's classes; otherwise of any of them.
            /// </summary>
            public IEnumerable<TUnit> SelectUnits(UnitClassValue mask, bool absolute = true)
            {
                foreach (var unit in mUnits.All)
                {
                    if (unit.ClassType.Matches(mask, absolute))
                        yield return unit;
                }
            }

            /// <summary>
            /// Yields the units for which pred.Check accepts the pair of the given player role and
            /// the unit.
            /// </summary>
            public IEnumerable<TUnit> TargetsTemp(BattleTopology.PlayerRole player, RoleClassSideObjectSelectorPredicate pred)
            {
                foreach (var unit in mUnits.All)
                {
                    if (pred.Check(player, unit))
                        yield return unit;
                }
            }
        }

        /// <summary>
        /// The bodies the world moves. Areas keep the passability bits the server set (a team's
        /// bit set: passable for it); with no navigation mesh no point belongs to an area.
        /// </summary>
        protected sealed class Movement : IMovement
        {
            private sealed class User
            {
                public int TeamId;
                public float Radius;
                public Vector Position;
            }

            /// <summary>
            /// Keyed by the int behind each ID handed out by AddUser.
            /// </summary>
            private readonly Dictionary<int, User> mUsers = new Dictionary<int, User>();
            private readonly Dictionary<int, int> mAreaPassability = new Dictionary<int, int>();
            /// <summary>
            /// Pre-incremented in AddUser, so the first id is 1. Ids are not handed out again after
            /// RemoveUser.
            /// </summary>
            private int mNextUserId;

            public Movement()
            {
            }

            public ID<IMovementUser> AddUser(int teamID, float radius, Vector position)
            {
                int id = ++mNextUserId;
                mUsers.Add(id, new User { TeamId = teamID, Radius = radius, Position = position });
                // The returned ID wraps the int key. RemoveUser and Find turn it back with
                // SerializeTo to reach the same entry.
                return ID<IMovementUser>.DeserializeFrom(id);
            }

            public void RemoveUser(ID<IMovementUser> id)
            {
                // Removing an unknown or already removed id does nothing.
                mUsers.Remove(id.SerializeTo());
            }

            private User Find(ID<IMovementUser> id)
            {
                User user;
                // Invalid or unknown ids give null, so SetPosition, and through it Move, ignores
                // them.
                return id.IsValid && mUsers.TryGetValue(id.SerializeTo(), out user) ? user : null;
            }

            public void ForcedMove(ID<IMovementUser> id, Vector position)
            {
                SetPosition(id, position);
            }

            public void SetPosition(ID<IMovementUser> id, Vector position)
            {
                var user = Find(id);
                if (user != null)
                    user.Position = position;
            }

            /// <summary>
            /// hasCollision is always false and newPosition is returned as given, even for an
            /// unknown id. MoveNoSlide and Teleport behave the same way.
            /// </summary>
            public Vector Move(ID<IMovementUser> id, Vector newPosition, out bool hasCollision)
            {
                hasCollision = false;
                SetPosition(id, newPosition);
                return newPosition;
            }

            public Vector MoveNoSlide(ID<IMovementUser> id, Vector newPosition, out bool hasCollision)
            {
                return Move(id, newPosition, out hasCollision);
            }

            public Vector Teleport(ID<IMovementUser> id, Vector newPosition, out bool hasCollision)
            {
                return Move(id, newPosition, out hasCollision);
            }

            public Vector LocalAvoidance(ID<IMovementUser> id, float lookDistance, Vector toGoPosition)
            {
                return toGoPosition;
            }

            /// <summary>
            /// Limits the point to maxDistanceFromUser from the user. For example, a user at (0,0),
            /// a test point (6,8) and a maximum of 5 give a length of 10 and a result of (3,4). A
            /// point already within reach, including the user's own position, is returned
            /// unchanged. An unknown user also returns the point unchanged.
            /// </summary>
            public Vector ClosestPassablePointToPointNearUser(ID<IMovementUser> id, Vector testPosition, float maxDistanceFromUser)
            {
                var user = Find(id);
                if (user == null)
                    return testPosition;
                var offset = testPosition - user.Position;
                float length = offset.Magnitude();
                return length <= maxDistanceFromUser ? testPosition : user.Position + offset * (maxDistanceFromUser / length);
            }

            public bool IsInBush(ID<IMovementUser> id, out int bushID)
            {
                bushID = -1;
                return false;
            }

            public int AreaID(ID<IMovementUser> id)
            {
                return -1;
            }

            public bool IsPointPassable(int teamID, float radius, Vector position)
            {
                return true;
            }

            public Vector ClosestPassablePoint(int teamID, float radius, Vector position, out bool found)
            {
                found = true;
                return position;
            }

            public void SetAreaPassability(int teamID, int areaId, bool value)
            {
                // One bit per team: teamID 2 gives mask 4. Passable sets that bit; not passable
                // clears it.
                int bit = 1 << teamID;
                SetAreaPassabilityMask(areaId, value ? bit : 0, bit);
            }

            public void SetAreaPassabilityMask(int areaId, int value, int mask)
            {
                int bits;
                // An area not yet stored reads as 0, no team passable, because TryGetValue leaves
                // the default there.
                mAreaPassability.TryGetValue(areaId, out bits);
                // Only the bits in mask change. Stored 0b0101 with mask 0b0100 and value 0 becomes
                // 0b0001, and the other teams keep their bits.
                mAreaPassability[areaId] = (bits & ~mask) | (value & mask);
            }

            public Vector FixDirectionAlongCollisions(int teamID, float size, Vector position, Vector delta)
            {
                return delta;
            }
        }
    }
}
