/*
 * Receives battle events for one bot and keeps only what its AI needs: live units by entity id,
 * the unit currently controlled and the latest input handler. It plays two roles: the battle
 * reports to it as event listener, and BotAICommandGenerator reads the controlled unit and input
 * handler through IUserInputHandlerProvider. Effect, dispatch, blueprint, statistics and component
 * refresh events are accepted and dropped, so they change no state here.
 */
using System.Collections.Generic;
using Shared;
using Shared.Battle;
using static Shared.Battle.Common;
using Shared.Battle.Components;
using Shared.Protocol;

namespace Client.Bot
{
    class BotBattleEventListener : Client.Battle.IBattleEventListener, IUserInputHandlerProvider
    {
        /// <summary>
        /// Null until the battle calls UpdateUserInputHandler; while it is null the AI sends no
        /// moves.
        /// </summary>
        Client.Battle.IUserInputHandler mUserInputHandler;
        /// <summary>
        /// Null until ChangeControlledUnit finds its id in mUnits; while it is null the AI stays in
        /// its begin state.
        /// </summary>
        Shared.Battle.IUnit mActiveUnit;
        /// <summary>
        /// Filled by AddUnit and shrunk by RemoveUnit; the only source used to resolve the
        /// controlled unit id.
        /// </summary>
        Dictionary<ID<IEntity>, Shared.Battle.IUnit> mUnits = new Dictionary<ID<IEntity>, Shared.Battle.IUnit>();

        #region IUserInputHandlerProvider

        /// <summary>
        /// Explicit implementation, so these getters are reachable only through the interface,
        /// which is how the AI generator is handed this listener.
        /// </summary>
        Client.Battle.IUserInputHandler IUserInputHandlerProvider.UserInputHandler
        {
            get { return mUserInputHandler; }
        }

        IUnit IUserInputHandlerProvider.ActiveUnit
        {
            get { return mActiveUnit;}
        }

        #endregion

        #region IBattleEventListener

        void Client.Battle.IBattleEventListener.ConnectToBattle(Client.Battle.IUntrustedWorldCtl world)
        {
        }

        void Client.Battle.IBattleEventListener.OnUpdateStatistics(StatisticsSummary statistics)
        {
        }

        /// <summary>
        /// The reported set is ignored; only ChangeControlledUnit picks the active unit.
        /// </summary>
        void Client.Battle.IBattleEventListener.UpdateControlledUnitSet(List<ID<IEntity>> unitSet)
        {
        }

        void Client.Battle.IBattleEventListener.ChangeControlledUnit(ID<IEntity> controlledUnit)
        {
            // TryGetValue writes null when the id is missing, so a change to a unit not yet added
            // clears the previous unit instead of keeping it; AddUnit for that id must come first.
            mUnits.TryGetValue(controlledUnit, out mActiveUnit);
            if (mActiveUnit == null)
            {
                Log.e("Cant find controlled unit {0}", controlledUnit);
            }
        }

        void Client.Battle.IBattleEventListener.UpdateUserInputHandler(Client.Battle.IUserInputHandler handler)
        {
            mUserInputHandler = handler;
        }

        void Client.Battle.IBattleEventListener.AddUnit(Shared.Battle.IUnit unit)
        {
            // Indexer assignment replaces an earlier unit with the same id instead of throwing on
            // a duplicate.
            mUnits[unit.Id] = unit;
        }

        void Client.Battle.IBattleEventListener.RemoveUnit(ID<IEntity> id)
        {
            // Removing an unknown id does nothing, and mActiveUnit keeps its reference even when
            // its unit is removed here.
            mUnits.Remove(id);
        }

        void Client.Battle.IBattleEventListener.AddFX(Shared.Battle.IUnit unit, IVisualObject visual)
        {
        }

        void Client.Battle.IBattleEventListener.UpdateFX(Shared.Battle.IUnit unit, IVisualObject visual)
        {
        }

        void Client.Battle.IBattleEventListener.RemoveFX(Shared.Battle.IUnit unit, ID<IVisualObject> id)
        {
        }

        void Client.Battle.IBattleEventListener.AddDispatch(IDispatch dispatch)
        {
        }

        void Client.Battle.IBattleEventListener.RemoveDispatch(ID<IEntity> id)
        {
        }

        void Client.Battle.IBattleEventListener.ExecuteBlueprint<TBlueprint>(Client.Battle.Untrusted.IBluePrintMessageWrapper<TBlueprint> blueprint)
        {
        }

        #endregion

        #region Update components

        void Client.Battle.IBattleEventListener.RefreshEquipment(Shared.Battle.IUnit unit, IUnitEquipment component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshAbilitySet(Shared.Battle.IUnit unit, IAbilitySetComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshDispatchProgress(IDispatch dispatch, IDispatchProgressComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshPosition(IEntity entity, IPositionComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshHealth(Shared.Battle.IUnit unit, IUnitHealthComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshSpeed(Shared.Battle.IUnit unit, IUnitSpeedComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshModel(Shared.Battle.IUnit unit, IUnitModelComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshAnimationState(Shared.Battle.IUnit unit, IUnitAnimationStateComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshParamSet(Shared.Battle.IUnit unit, IUnitParamSetComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshClassType(Shared.Battle.IUnit unit, IUnitClassTypeComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshTower(Shared.Battle.IUnit tower, IAggroComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.RefreshAutoAim(Shared.Battle.IUnit unit, IAutoattackAimComponent component)
        {
        }

        void Client.Battle.IBattleEventListener.OnPreparedForBattle(BattleDescription description)
        {
        }

        #endregion
    }
}
