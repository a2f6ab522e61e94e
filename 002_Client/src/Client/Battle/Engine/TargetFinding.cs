/*
 * Part of Shared.Battle.Common: finding targets for a unit. TargetFinder lists the units around a
 * point that a unit may target (alive, targetable for its role, of the wanted classes, on the
 * wanted side of it); PriorityFilter picks the best of them (DefaultPriorityFilter: by the
 * ability's class priorities, then the preferred unit, then the nearest). TargetSelectorLogic
 * aims an ability from its target selector data: at a unit for abilities that target units, else
 * at a point; TargetSelectorParams holds the aim it made.
 */
using System;
using System.Collections.Generic;
using Geom2d;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        protected class TargetFinder
        {
            private readonly IUnit mOwner;
            private readonly UnitSide mSide;
            private readonly List<IUnit> mCandidates = new List<IUnit>();
            private bool mCandidatesValid;

            public TargetFinder(IUnit owner, UnitSide side)
            {
                mOwner = owner;
                mSide = side;
            }

            public IUnit Owner
            {
                get { return mOwner; }
            }

            /// <summary>
            /// The side the finder was made for.
            /// </summary>
            public UnitSide Side
            {
                get { return mSide; }
            }

            /// <summary>
            /// Which side of the owner the unit is on: Self, Ally (its team) or Enemy.
            /// </summary>
            public UnitSide GetUnitSide(IUnit unit, IWorld world)
            {
                if (unit.Id == mOwner.Id)
                    return UnitSide.Self;
                return unit.Role.TeamId == mOwner.Role.TeamId ? UnitSide.Ally : UnitSide.Enemy;
            }

            /// <summary>
            /// The units whose bodies come within range of the position, that the owner may target,
            /// of any class of the mask and on one of the sides.
            /// </summary>
            public List<IUnit> GetAllTargets(IWorld world, Vector position, float range, UnitSide side, UnitClassValue classMask)
            {
                var result = new List<IUnit>();
                foreach (var unit in Candidates(world))
                {
                    if (!unit.ClassType.Matches(classMask, false))
                        continue;
                    if ((GetUnitSide(unit, world) & side) == 0)
                        continue;
                    if (world.GeometryManager.DistanceToUnitBody(position, unit) > range)
                        continue;
                    result.Add(unit);
                }
                return result;
            }

            /// <summary>
            /// Forgets the units listed in the last tick.
            /// </summary>
            public void Refresh(IWorld world)
            {
                mCandidatesValid = false;
                mCandidates.Clear();
            }

            private List<IUnit> Candidates(IWorld world)
            {
                if (!mCandidatesValid)
                {
                    mCandidates.Clear();
                    foreach (var unit in world.BaseSelector.Units)
                    {
                        if (unit.IsAlive && (unit.Id == mOwner.Id || unit.CanBeTargetFor(mOwner.Role)))
                            mCandidates.Add(unit);
                    }
                    mCandidatesValid = true;
                }
                return mCandidates;
            }
        }

        protected abstract class PriorityFilter
        {
            /// <summary>
            /// The best of the targets within range of the position; null when none is.
            /// </summary>
            public abstract IUnit GetBestTarget(IWorld world, TargetFinder finder, List<IUnit> targets, Vector position, float range, IUnit preferred, UnitClassValue[] priorities);
        }

        /// <summary>
        /// The earliest of the priorities a target matches wins (targets matching none are not
        /// taken); among targets of the same priority the preferred one, else the nearest.
        /// </summary>
        protected class DefaultPriorityFilter : PriorityFilter
        {
            public DefaultPriorityFilter()
            {
            }

            public override IUnit GetBestTarget(IWorld world, TargetFinder finder, List<IUnit> targets, Vector position, float range, IUnit preferred, UnitClassValue[] priorities)
            {
                IUnit best = null;
                int bestPriority = int.MaxValue;
                float bestDistance = float.MaxValue;

                foreach (var target in targets)
                {
                    float distance = world.GeometryManager.DistanceToUnitBody(position, target);
                    if (distance > range)
                        continue;

                    int priority = PriorityOf(target, priorities);
                    if (priority < 0)
                        continue;

                    bool better;
                    if (priority != bestPriority)
                        better = priority < bestPriority;
                    else if (ReferenceEquals(target, preferred) || ReferenceEquals(best, preferred))
                        better = ReferenceEquals(target, preferred);
                    else
                        better = distance < bestDistance;

                    if (better)
                    {
                        best = target;
                        bestPriority = priority;
                        bestDistance = distance;
                    }
                }
                return best;
            }

            private static int PriorityOf(IUnit unit, UnitClassValue[] priorities)
            {
                if (priorities == null)
                    return -1;
                for (int i = 0; i < priorities.Length; ++i)
                {
                    if (priorities[i].Matches(unit.ClassType, false))
                        return i;
                }
                return -1;
            }
        }

        /// <summary>
        /// An ability's aim: the offset from the caster, its direction, the point in the world,
        /// the target, and the units it selects.
        /// </summary>
        protected struct TargetSelectorParams
        {
            public Vector LocalPosition;
            public Vector Direction;
            public Vector Position;
            public UniversalTarget Target;
            public IUnit[] SelectedUnits;
        }

        protected class TargetSelectorLogic
        {
            private static readonly IUnit[] NoUnits = new IUnit[0];

            private readonly ITargetSelectorData mData;

            private TargetSelectorLogic(ITargetSelectorData data)
            {
                mData = data;
            }

            /// <summary>
            /// A logic for the data; without data every aim gives no target.
            /// </summary>
            public static TargetSelectorLogic Construct(ITargetSelectorData data)
            {
                return new TargetSelectorLogic(data);
            }

            /// <summary>
            /// Aims at the offset from the caster (no farther than the attack range): at the unit
            /// nearest that point for abilities that target units, else at the point.
            /// </summary>
            public UniversalTarget AimTo(IWorld world, IUnit caster, Vector localAim, ref TargetSelectorParams parameters)
            {
                if (mData == null || caster == null)
                    return Clear(ref parameters);

                float attackRange = mData.GeomData.AttackRange;
                var local = localAim;
                if (attackRange > 0f && local.Magnitude() > attackRange)
                    local = local.Normalized() * attackRange;

                SetAim(caster, local, ref parameters);

                if (mData.UnitData.Targetable)
                {
                    var finder = new TargetFinder(caster, mData.UnitData.Side);
                    float radius = Math.Max(mData.GeomData.AreaOfTargetRadius, caster.Size);
                    var targets = finder.GetAllTargets(world, parameters.Position, radius, mData.UnitData.Side, mData.UnitData.ClassMask);
                    IUnit nearest = null;
                    float nearestDistance = float.MaxValue;
                    foreach (var unit in targets)
                    {
                        float distance = world.GeometryManager.DistanceToUnitBody(parameters.Position, unit);
                        if (distance < nearestDistance)
                        {
                            nearest = unit;
                            nearestDistance = distance;
                        }
                    }
                    return SetTarget(nearest, ref parameters);
                }

                parameters.Target = UniversalTarget.FromPosition(parameters.Position);
                parameters.SelectedUnits = NoUnits;
                return parameters.Target;
            }

            /// <summary>
            /// Aims at the unit: the unit itself for abilities that target units, else its place.
            /// </summary>
            public UniversalTarget AimTo(IWorld world, IUnit caster, IUnit target, ref TargetSelectorParams parameters)
            {
                if (mData == null || caster == null || target == null)
                    return Clear(ref parameters);

                SetAim(caster, target.Position - caster.Position, ref parameters);

                if (mData.UnitData.Targetable)
                    return SetTarget(target, ref parameters);

                parameters.Target = UniversalTarget.FromPosition(parameters.Position);
                parameters.SelectedUnits = NoUnits;
                return parameters.Target;
            }

            private static void SetAim(IUnit caster, Vector local, ref TargetSelectorParams parameters)
            {
                parameters.LocalPosition = local;
                parameters.Direction = local.NearZero() ? caster.Direction.Direction : local.Normalized();
                parameters.Position = caster.Position + local;
            }

            private static UniversalTarget SetTarget(IUnit unit, ref TargetSelectorParams parameters)
            {
                if (unit == null)
                    return Clear(ref parameters);
                parameters.Target = UniversalTarget.FromEntity(unit.Id);
                parameters.SelectedUnits = new[] { unit };
                return parameters.Target;
            }

            private static UniversalTarget Clear(ref TargetSelectorParams parameters)
            {
                parameters.Target = UniversalTarget.None;
                parameters.SelectedUnits = NoUnits;
                return UniversalTarget.None;
            }
        }
    }
}
