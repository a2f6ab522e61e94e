/*
 * The battle's view: the listener the client battle tells of its world (given to
 * Untrusted.CreateSyncBattleNest as its IBattleEventListener), and the viewer each blueprint shows
 * itself through (IBlueprintViewer: ExecuteBlueprint calls the blueprint's Process). It is made
 * with the battle's type, whether the other players are bots, and the game's context (the
 * player's data and social networks, for the settings screen). When the
 * server prepares the battle it keeps the player's role and the players' heroes; when the battle
 * connects it makes the HUD (and shows it), the camera and the units and debug modules, and from
 * then on hands the HUD and the modules the battle's changes. Nothing is rendered: units are
 * kept, not drawn.
 */
using System.Collections.Generic;
using Client.Battle;
using Client.Visual.Modules;
using Shared;
using Shared.Battle;
using Shared.Battle.Components;
using Shared.Meta;
using Shared.Protocol;
using UnityEngine.SceneManagement;
using static Shared.Battle.Common;

namespace Client.Visual
{
    public class BattleViewer : IBattleEventListener, IBlueprintViewer
    {
        private readonly BattleType mBattleType;
        private readonly bool mGameWithBots;
        private readonly GameContext mGameContext;
        private BattleTopology.PlayerRole mRole;
        private PlayerDataSet mPlayers;
        private IUntrustedWorldCtl mWorldCtl;

        public BattleViewer(BattleType battleType, bool gameWithBots, GameContext gameContext)
        {
            mBattleType = battleType;
            mGameWithBots = gameWithBots;
            mGameContext = gameContext;
            Units = new UnitsModule();
            Debug = new DebugModule();
            XDebug = new XDebugModule();
        }

        public UnitsModule Units { get; private set; }
        public HUDModule HUD { get; private set; }
        public XDebugModule XDebug { get; private set; }
        public DebugModule Debug { get; private set; }
        public CameraModule2 Camera { get; private set; }

        /// <summary>Hides the HUD and stops the camera, at the end of the battle's scene.</summary>
        public void Destroy()
        {
            if (HUD != null)
                HUD.Hide();
            if (Camera != null)
                Camera.Destroy();
        }

        void IBattleEventListener.OnPreparedForBattle(BattleDescription description)
        {
            mRole = description.Role;
            mPlayers = description.PlayersData;
        }

        void IBattleEventListener.ConnectToBattle(IUntrustedWorldCtl world)
        {
            mWorldCtl = world;
            var pool = NotSingleton<GameObjectsPool>.InstanceForScene(SceneManager.GetActiveScene());
            Camera = new CameraModule2(pool, new CameraSettings(), mRole);
            HUD = new HUDModule(world, mBattleType, mGameWithBots, mPlayers, mGameContext);
            HUD.Show();
        }

        void IBattleEventListener.ExecuteBlueprint<TBlueprint>(Untrusted.IBluePrintMessageWrapper<TBlueprint> blueprint)
        {
            blueprint.Process(this);
        }

        void IBattleEventListener.OnUpdateStatistics(StatisticsSummary statistics)
        {
            HUD.UpdateStatistics(statistics);
        }

        void IBattleEventListener.UpdateControlledUnitSet(List<ID<IEntity>> unitSet)
        {
        }

        void IBattleEventListener.ChangeControlledUnit(ID<IEntity> controlledUnit)
        {
            HUD.SetControlledUnit(controlledUnit);
            IUnit unit = mWorldCtl.World.FindUnit(controlledUnit);
            if (unit != null)
            {
                Camera.PlayerTransform = new UnitTransform(unit);
                Camera.MoveToPlayer();
            }
        }

        void IBattleEventListener.UpdateUserInputHandler(IUserInputHandler handler)
        {
            HUD.SetUserInputHandler(handler);
        }

        void IBattleEventListener.AddUnit(IUnit unit)
        {
            Units.AddUnit(unit);
        }

        void IBattleEventListener.RemoveUnit(ID<IEntity> id)
        {
            Units.RemoveUnit(id);
        }

        void IBattleEventListener.AddFX(IUnit unit, IVisualObject visual)
        {
        }

        void IBattleEventListener.UpdateFX(IUnit unit, IVisualObject visual)
        {
        }

        void IBattleEventListener.RemoveFX(IUnit unit, ID<IVisualObject> id)
        {
        }

        void IBattleEventListener.AddDispatch(IDispatch dispatch)
        {
        }

        void IBattleEventListener.RemoveDispatch(ID<IEntity> id)
        {
        }

        void IBattleEventListener.RefreshAbilitySet(IUnit unit, IAbilitySetComponent component)
        {
            HUD.RefreshAbilitySet(unit, component);
        }

        void IBattleEventListener.RefreshDispatchProgress(IDispatch dispatch, IDispatchProgressComponent component)
        {
        }

        void IBattleEventListener.RefreshPosition(IEntity entity, IPositionComponent component)
        {
        }

        void IBattleEventListener.RefreshHealth(IUnit unit, IUnitHealthComponent component)
        {
        }

        void IBattleEventListener.RefreshSpeed(IUnit unit, IUnitSpeedComponent component)
        {
        }

        void IBattleEventListener.RefreshModel(IUnit unit, IUnitModelComponent component)
        {
        }

        void IBattleEventListener.RefreshAnimationState(IUnit unit, IUnitAnimationStateComponent component)
        {
        }

        void IBattleEventListener.RefreshParamSet(IUnit unit, IUnitParamSetComponent component)
        {
            HUD.RefreshParamSet(unit, component);
        }

        void IBattleEventListener.RefreshClassType(IUnit unit, IUnitClassTypeComponent component)
        {
            HUD.RefreshClassType(unit, component.ClassType);
        }

        void IBattleEventListener.RefreshTower(IUnit tower, IAggroComponent component)
        {
        }

        void IBattleEventListener.RefreshAutoAim(IUnit unit, IAutoattackAimComponent component)
        {
        }

        void IBattleEventListener.RefreshEquipment(IUnit unit, IUnitEquipment component)
        {
        }

        /// <summary>
        /// Where the camera follows a unit: its place on the battle plane, on the ground.
        /// </summary>
        private sealed class UnitTransform : global::Visual.IVisualObjectTransformProvider
        {
            private readonly IUnit mUnit;

            public UnitTransform(IUnit unit)
            {
                mUnit = unit;
            }

            public UnityEngine.Vector3 Position { get { return mUnit.Position.ToVector3(); } }
            public UnityEngine.Quaternion Rotation { get { return UnityEngine.Quaternion.identity; } }
        }
    }
}
