/*
 * Receiver for everything a client battle reports to its presentation side: the world controller
 * to connect to, statistics, which units the player controls, and the input handler. It also
 * receives additions and removals of units, effects and dispatches, and one refresh call per
 * component kind when an entity's state changes. Removals pass only an ID, while refresh calls
 * pass the entity together with the changed component.
 */
using Shared;
using Shared.Battle;
using Shared.Protocol;
using System.Collections.Generic;

namespace Client.Battle
{
    public interface IBattleEventListener
    {
        void ConnectToBattle(IUntrustedWorldCtl world);

        void OnUpdateStatistics(Shared.Battle.Common.StatisticsSummary statistics);
        void UpdateControlledUnitSet(List<ID<IEntity>> unitSet);
        void ChangeControlledUnit(ID<IEntity> controlledUnit);

        void UpdateUserInputHandler(IUserInputHandler handler);

        void AddUnit(IUnit unit);
        void RemoveUnit(ID<IEntity> id);
        void AddFX(IUnit unit, IVisualObject visual);
        void UpdateFX(IUnit unit, IVisualObject visual);
        void RemoveFX(IUnit unit, ID<IVisualObject> id);

        void AddDispatch(IDispatch dispatch);
        void RemoveDispatch(ID<IEntity> id);

        /// <summary>
        /// The where clause requires the blueprint type to derive from BlueprintMessage and to have
        /// a public parameterless constructor.
        /// </summary>
        void ExecuteBlueprint<TBlueprint>(Untrusted.IBluePrintMessageWrapper<TBlueprint> blueprint) where TBlueprint : Shared.Battle.LogicMessages.BlueprintMessage, new();
        void RefreshAbilitySet(IUnit unit, Shared.Battle.Components.IAbilitySetComponent component);
        void RefreshDispatchProgress(IDispatch dispatch, Shared.Battle.Components.IDispatchProgressComponent component);
        void RefreshPosition(IEntity entity, Shared.Battle.Components.IPositionComponent component);
        void RefreshHealth(IUnit unit, Shared.Battle.Components.IUnitHealthComponent component);
        void RefreshSpeed(IUnit unit, Shared.Battle.Components.IUnitSpeedComponent component);
        void RefreshModel(IUnit unit, Shared.Battle.Components.IUnitModelComponent component);
        void RefreshAnimationState(IUnit unit, Shared.Battle.Components.IUnitAnimationStateComponent component);
        void RefreshParamSet(IUnit unit, Shared.Battle.Components.IUnitParamSetComponent component);
        void RefreshClassType(IUnit unit, Shared.Battle.Components.IUnitClassTypeComponent component);
        void RefreshTower(IUnit tower, Shared.Battle.Components.IAggroComponent component);
        void RefreshAutoAim(IUnit unit, Shared.Battle.Components.IAutoattackAimComponent component);

        /// <summary>
        /// Unlike the other refresh calls, equipment arrives as IUnitEquipment rather than as a
        /// Shared.Battle.Components type.
        /// </summary>
        void RefreshEquipment(IUnit unit, IUnitEquipment component);

        void OnPreparedForBattle(BattleDescription description);
    }
}
