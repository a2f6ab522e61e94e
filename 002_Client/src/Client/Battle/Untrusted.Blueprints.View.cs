/*
 * How the battle's blueprints are shown: each client blueprint message's Process(IBlueprintViewer)
 * (moved here verbatim from Client/Untrusted.cs, where the messages themselves stay). It works on
 * the battle's visual layer (Client.Visual: IBlueprintViewer's HUD, units, camera modules;
 * UISystem.WindowsPool; Visual.DebugBlueprintTypeExecutor), so it stays out of the build until
 * that layer is built; the event listener that shows blueprints calls Process.
 */
using Shared;
using Shared.Battle;
using Client.Visual;

namespace Client
{
    namespace Battle
    {
        public partial class Untrusted : Shared.Battle.Common
        {
            public partial interface IBluePrintMessageWrapper<TBlueprint>
            {
                /// <summary>
                /// A wrapper of a blueprint of type TBlueprint shows it through the viewer it is
                /// handed; the overrides below reach the HUD, the units and the camera only through
                /// this viewer.
                /// </summary>
                void Process(IBlueprintViewer viewer);
            }

            public abstract partial class BlueprintMessage<TBlueprint>
            {
                /// <summary>
                /// Each concrete blueprint message overrides this. The overrides below keep no
                /// state of their own: they read their Data and pass it, or some of its fields, to
                /// one part of the viewer.
                /// </summary>
                public abstract void Process(IBlueprintViewer viewer);
            }

            protected partial class Blueprints
            {
                public partial class KillUnit
                {
                    /// <summary>
                    /// A kill is announced through the HUD's announce window rather than through
                    /// ExecuteBlueprint.
                    /// </summary>
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // The window is shown only when the HUD has an announce window and
                        // TrySetKillMessage accepts the kill data. The null test comes first, so
                        // TrySetKillMessage is never called on a missing window. When it returns
                        // false, nothing is shown.
                        if (null != viewer.HUD.AnnounceMessage && viewer.HUD.AnnounceMessage.TrySetKillMessage(Data))
                        {
                            // The filled window is opened through the windows pool singleton, on
                            // the Normal layer.
                            UISystem.WindowsPool.Instance.ShowWindow(viewer.HUD.AnnounceMessage, UISystem.Constants.WindowsLayer.Normal);
                        }
                    }
                }

                public partial class TowerPing
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // The ping's data goes to the HUD's ExecuteBlueprint as it is, just as the
                        // position ping, player ping and chat message below do.
                        viewer.HUD.ExecuteBlueprint(Data);
                    }
                }

                public partial class PositionPing
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        viewer.HUD.ExecuteBlueprint(Data);
                    }
                }

                public partial class PlayerPing
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        viewer.HUD.ExecuteBlueprint(Data);
                    }
                }

                public partial class PlayerChatMessage
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        viewer.HUD.ExecuteBlueprint(Data);
                    }
                }

                public partial class CheatResponceBluePrint
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // Only the chat command that was sent and its status reach the in-game
                        // settings. The rest of Data is not used here.
                        viewer.HUD.InGameSettings.SetCheatResult(Data.ChatCommand, Data.Status);
                    }
                }

                public partial class EndBattle
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // The joystick is told the battle ended, always with true from this path.
                        viewer.HUD.Joystick.EndBattle(true);
                    }
                }

                public partial class SpawnUnit
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // The spawn data goes to the announce window, which builds the message
                        // from it.
                        viewer.HUD.AnnounceMessage.SetMessageUnitSpawned(Data);
                    }
                }

                public partial class StartSpawnMinions
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // This blueprint carries no data to the viewer; the announce window builds
                        // the minions message by itself.
                        viewer.HUD.AnnounceMessage.SetMessageMinionsStartSpawned();
                    }
                }

                public partial class HPChange
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // Each HP change becomes a flying number over the unit, through the
                        // viewer's Units module.
                        viewer.Units.ShowFlyingChangeHp(Data);
                    }
                }

                public partial class MoveCameraToPoint
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // The six fields are passed in this order: target position, distance, time
                        // to reach the target, whether to come back, time to stay there, and time
                        // to come back. Reordering them here would swap durations silently, since
                        // three of them are durations.
                        viewer.Camera.MoveToCinematicPositionWaitAndReturnToPlayer(Data.Position, Data.Distance, Data.MoveToTargetDuration, Data.ReturnToPlayer, Data.StayAtTargetDuration, Data.ReturnDuration);
                    }
                }

                public partial class ReturnCameraToPlayer
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // Data.Time is handed to ReturnToPlayer unchanged.
                        viewer.Camera.ReturnToPlayer(Data.Time);
                    }
                }

                public partial class TryCastResult
                {
                    public override void Process(IBlueprintViewer viewer)
                    {
                        // The result of a cast attempt goes to the HUD as it is.
                        viewer.HUD.ProcessTryCastResult(Data);
                    }
                }
            }

            protected partial class DebugBlueprints
            {
                public partial class DebugUniversalBlueprint
                {
                    /// <summary>
                    /// The debug blueprint's Type chooses which executor handles it. An unknown
                    /// type yields no executor, so nothing is executed and only the error from
                    /// executorByType is logged.
                    /// </summary>
                    public override void Process(IBlueprintViewer viewer)
                    {
                        var type = Data.Type;

                        var executor = executorByType(type);
                        if (executor != null)
                        {
                            executor.Execute(viewer);
                        }
                    }

                    /// <summary>
                    /// Each known debug type is mapped to the constructor of its visual executor.
                    /// The executor itself is built only after the switch, from Data.SafeHandler,
                    /// so every case needs only to set ctr.
                    /// </summary>
                    Shared.Battle.DebugBlueprints.AbstractDebugBlueprintTypeExecutor executorByType(Shared.Battle.DebugBlueprints.DebugBlueprintType type)
                    {
                        Shared.Battle.DebugBlueprints.DebugBlueprintTypeExecutorCtr ctr = null;
                        switch(type)
                        {
                            case global::Shared.Battle.DebugBlueprints.DebugBlueprintType.UnitKilled:
                            {
                                ctr = new global::Visual.DebugBlueprintTypeExecutor.UnitKilled.Constructor();
                                break;
                            }

                            case global::Shared.Battle.DebugBlueprints.DebugBlueprintType.UnitSpawned:
                            {
                                ctr = new global::Visual.DebugBlueprintTypeExecutor.UnitSpawned.Constructor();
                                break;
                            }

                            case global::Shared.Battle.DebugBlueprints.DebugBlueprintType.HeroDPS:
                            {
                                ctr = new global::Visual.DebugBlueprintTypeExecutor.HeroDps.Constructor();
                            }
                            // The break here sits outside the case's braces. It ends the case just
                            // as the breaks inside the braces above do.
                            break;

                            case global::Shared.Battle.DebugBlueprints.DebugBlueprintType.GUIDebug:
                            {
                                ctr = new global::Visual.DebugBlueprintTypeExecutor.GUIDebug.Constructor();
                            }
                            break;

                            // For an unknown type, ctr stays null, so the method returns null
                            // after logging.
                            default:
                                Log.e("I don't know how to interpret debug blueprint with type {0}", type);
                                break;
                        }

                        // The constructor turns the blueprint's SafeHandler into the executor that
                        // Process then runs.
                        if (ctr != null)
                            return ctr.Construct(Data.SafeHandler);

                        return null;
                    }
                }
            }
        }
    }
}
