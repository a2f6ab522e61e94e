/*
 * Part of Shared.Battle.Common: strategies, what decides a unit's commands (the player's input,
 * an AI). A strategy belongs to a player role and is attached to at most one unit at a time
 * (AttachTo); it hears of the unit's death, revival and ability set changes and of each new tick.
 * BaseStrategyComponent is the unit component that holds the unit's active strategy, attaching a
 * strategy when it becomes active and detaching it when it is replaced.
 */
using System;
using Shared.Pool;

namespace Shared.Battle
{
    public abstract partial class Common
    {
        protected abstract class Strategy
        {
            private readonly BattleTopology.PlayerRole mOwner;

            /// <summary>
            /// The unit the strategy drives; null while detached.
            /// </summary>
            protected IUnit mControlledUnit;

            protected Strategy(BattleTopology.PlayerRole owner)
            {
                mOwner = owner;
            }

            public BattleTopology.PlayerRole Owner
            {
                get { return mOwner; }
            }

            public IUnit ControlledUnit
            {
                get { return mControlledUnit; }
            }

            /// <summary>
            /// Moves the strategy to another unit (null detaches it): Detaching runs while the old
            /// unit is still set, Attaching once the new one is.
            /// </summary>
            public virtual void AttachTo(IUnit unit)
            {
                if (ReferenceEquals(unit, mControlledUnit))
                    return;

                if (mControlledUnit != null)
                    Detaching();

                mControlledUnit = unit;

                if (mControlledUnit != null)
                    Attaching(mControlledUnit);
            }

            protected virtual void Attaching(IUnit unit)
            {
            }

            protected virtual void Detaching()
            {
            }

            /// <summary>
            /// The unit's abilities changed.
            /// </summary>
            public virtual void UpdateAbilitySet()
            {
            }

            public virtual void OnDie()
            {
            }

            public virtual void OnRevive()
            {
            }

            /// <summary>
            /// Called at the start of every logic tick the strategy is active in, paused or not.
            /// </summary>
            public virtual void OnNewTick(IWorld world)
            {
            }
        }

        protected abstract class BaseStrategyComponent<TStrategy> : BaseComponent<UnitData>
            where TStrategy : Strategy
        {
            private IUnit mUnit;
            private TStrategy mStrategy;

            protected BaseStrategyComponent()
            {
            }

            protected void Init(UnitData owner, IUnit unit)
            {
                Init(owner);
                mUnit = unit;
            }

            protected override void DeInit()
            {
                Strategy = null;
                mUnit = null;
                base.DeInit();
            }

            /// <summary>
            /// The active strategy: setting it detaches the previous one and attaches the new one
            /// to the unit.
            /// </summary>
            protected TStrategy Strategy
            {
                get { return mStrategy; }
                set
                {
                    if (ReferenceEquals(value, mStrategy))
                        return;

                    if (mStrategy != null)
                        mStrategy.AttachTo(null);

                    mStrategy = value;

                    if (mStrategy != null)
                        mStrategy.AttachTo(mUnit);
                }
            }

            public void OnDie()
            {
                if (mStrategy != null)
                    mStrategy.OnDie();
            }

            public void OnRevive()
            {
                if (mStrategy != null)
                    mStrategy.OnRevive();
            }

            public void OnAbilitySetChanged()
            {
                if (mStrategy != null)
                    mStrategy.UpdateAbilitySet();
            }
        }
    }
}
