/*
 * How the client shows each kind of debug blueprint the server sends to a subscribed developer:
 * one executor per type, made by its Constructor from the data the blueprint carried, handing the
 * data to the blueprint viewer's debug modules (units spawned and killed, a hero's DPS, and the
 * GUI debug values).
 */
using Client.Visual;
using Shared.Battle.DebugBlueprints;

namespace Visual.DebugBlueprintTypeExecutor
{
    public class UnitKilled : AbstractDebugBlueprintTypeExecutor
    {
        private readonly UnitKilledDebugBlueprint mData;

        /// <summary>
        /// Private, so the nested Constructor is the only way to make one; the blueprint is kept
        /// unchanged for Execute.
        /// </summary>
        private UnitKilled(UnitKilledDebugBlueprint data)
        {
            mData = data;
        }

        /// <summary>
        /// The viewer comes in as object and is cast to IBlueprintViewer; any other object throws
        /// InvalidCastException.
        /// </summary>
        public override void Execute(object viewer)
        {
            ((IBlueprintViewer)viewer).Debug.UnitKilled(mData.UnitId);
        }

        public class Constructor : DebugBlueprintTypeExecutorCtr
        {
            /// <summary>
            /// The handler must be a UnitKilledDebugBlueprint; a handler of another type throws
            /// InvalidCastException rather than giving null.
            /// </summary>
            public override AbstractDebugBlueprintTypeExecutor Construct(IDebugDataHandler handler)
            {
                return new UnitKilled((UnitKilledDebugBlueprint)handler);
            }
        }
    }

    public class UnitSpawned : AbstractDebugBlueprintTypeExecutor
    {
        private readonly UnitSpawnedDebugBlueprint mData;

        private UnitSpawned(UnitSpawnedDebugBlueprint data)
        {
            mData = data;
        }

        /// <summary>
        /// Passes only the id and level, while HeroDps hands over the whole blueprint.
        /// </summary>
        public override void Execute(object viewer)
        {
            ((IBlueprintViewer)viewer).Debug.UnitSpawned(mData.UnitId, mData.Level);
        }

        public class Constructor : DebugBlueprintTypeExecutorCtr
        {
            /// <summary>
            /// Same cast rule as UnitKilled: the handler must be a UnitSpawnedDebugBlueprint.
            /// </summary>
            public override AbstractDebugBlueprintTypeExecutor Construct(IDebugDataHandler handler)
            {
                return new UnitSpawned((UnitSpawnedDebugBlueprint)handler);
            }
        }
    }

    public class HeroDps : AbstractDebugBlueprintTypeExecutor
    {
        private readonly HeroDPSDebugBlueprint mData;

        private HeroDps(HeroDPSDebugBlueprint data)
        {
            mData = data;
        }

        /// <summary>
        /// The whole blueprint goes to the debug module, not single fields.
        /// </summary>
        public override void Execute(object viewer)
        {
            ((IBlueprintViewer)viewer).Debug.HeroDps(mData);
        }

        public class Constructor : DebugBlueprintTypeExecutorCtr
        {
            public override AbstractDebugBlueprintTypeExecutor Construct(IDebugDataHandler handler)
            {
                return new HeroDps((HeroDPSDebugBlueprint)handler);
            }
        }
    }

    public class GUIDebug : AbstractDebugBlueprintTypeExecutor
    {
        private readonly GUIDebugDataHandler mData;

        /// <summary>
        /// Kept for Execute; nothing here reads or changes the handler's data before then.
        /// </summary>
        private GUIDebug(GUIDebugDataHandler data)
        {
            mData = data;
        }

        /// <summary>
        /// Unlike the other executors, this goes to the viewer's XDebug rather than Debug, with the
        /// handler's Data.
        /// </summary>
        public override void Execute(object viewer)
        {
            ((IBlueprintViewer)viewer).XDebug.Show(mData.Data);
        }

        public class Constructor : DebugBlueprintTypeExecutorCtr
        {
            /// <summary>
            /// The handler is cast to GUIDebugDataHandler, not to a blueprint type like the others.
            /// </summary>
            public override AbstractDebugBlueprintTypeExecutor Construct(IDebugDataHandler handler)
            {
                return new GUIDebug((GUIDebugDataHandler)handler);
            }
        }
    }
}
