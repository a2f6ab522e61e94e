/*
 * Runs one bot's matchmaking flow for a PvE battle. The constructor registers this object as the
 * global handler for Battle messages, maps subcommands to callbacks and sends the join request at
 * once. State updates from CheckTeam or CheckBattleBeginning replies, or from a TeamOtherState
 * error, go through ProcessCurrentStateChange. That method queues the next step: accept the team,
 * pick a hero, poll the battle or fetch the battle node. The node reply goes to the caller's
 * callback, and a true StartBattle reply resets the flags and rejoins.
 */
using MetaGame;
using static Log;
using Network;
using Meta.Client.Network;
using Shared;
using Shared.BinarySerializer;
using Shared.Battle;
using Shared.CommonData;
using Shared.Protocol;
using System;

namespace Client.Bot
{
    class JoinBattle : AbstractHandler, INetworkResponseListener
    {
        private GetBattleNode.OnJoinBattleCallback mCallback;
        private readonly DeltaTime mLongDelay;
        private Descriptions mDescriptions;
        /// <summary>
        /// Starts at Break; only ProcessCurrentStateChange and ResetCurrentState change it.
        /// </summary>
        private JoinBattleState.State mCurrentBattleState = JoinBattleState.State.Break;
        private BotClientContext mContext;
        /// <summary>
        /// Each flag makes its accept step run once per join cycle, and while a flag is set,
        /// repeated wait states only poll. ResetCurrentState clears both so a rejoin accepts again.
        /// </summary>
        private bool mWaitAcceptTeamSend = false;
        private bool mWaitAcceptHeroesSend = false;

        public JoinBattle(BotClientContext context, GetBattleNode.OnJoinBattleCallback callback)
            : base(context.Meta)
        {
            mContext = context;
            mCallback = callback;
            mLongDelay = DeltaTime.FromSeconds(3);
            // Handlers are registered before SendJoinBattle so that replies pushed right after the
            // join find them.
            mContext.Meta.CommandHandler.RegisterGlobalHandler(MetaCommand.Battle, this);
            RegisterHandler((ushort)BattleSubCommand.CreateTeam, CreateTeamCallback);
            RegisterHandler((ushort)BattleSubCommand.CheckBattleBeginning, CheckWaitingCallback);
            RegisterHandler((ushort)BattleSubCommand.CheckTeam, CheckWaitingCallback);
            RegisterHandler((ushort)BattleSubCommand.GetBattleNode, GetBattleNodeCallback);
            RegisterHandler((ushort)BattleSubCommand.StartBattle, AcceptStateFailed);
            RegisterFailHandler((ushort)BattleSubCommand.CheckBattleBeginning, ErrorHandler);

            SendJoinBattle();
        }

        private void ResetCurrentState()
        {
            mCurrentBattleState = JoinBattleState.State.Break;
            mWaitAcceptTeamSend = false;
            mWaitAcceptHeroesSend = false;
        }

        private void ErrorHandler(Error error, IDataStruct data)
        {
            // TeamOtherState carries a JoinBattleState payload, which is handled like a normal
            // state update; any other error is only logged.
            if (error == Error.TeamOtherState)
            {
                Log.i("TeamOtherState received pid {0}", mContext.PlayerID);
                
                var jr = data as JoinBattleState;
                ProcessCurrentStateChange(jr.state);
            }
            else
            {
                Log.e("Unhandled error detected {0}", error);
            }
        }

        private void SendJoinBattle()
        {
            // Always joins the PvE location with matchNow false; the reply state is only logged,
            // and the flow continues through the registered handlers.
            var joinRequest = new JoinBattleRequest
            {
                locationId = BattleScriptType.Pve,
                matchNow = false
            };

            var response = mContext.Meta.SendQuery(MetaCommand.Battle, (byte)BattleSubCommand.JoinBattle, joinRequest, this).ResponseHandler((ClientMessage msg) =>
            {
                Log.i("JoinBattle Response {0} pid {1}", msg.ResponseState, mContext.PlayerID);
            });
        }

        private void CreateTeamCallback(IDataStruct resp)
        {
            var team = resp as CreateTeamInfo;
            // confirmTime is in Unix milliseconds and is converted to local time for the log; a
            // battle check follows one second later.
            Log.i("Create team responce for battle {0}, confirmTime {1}, pid {2}", team.battleId, UnixTime.UnixTimeToDateTimeMs(team.confirmTime).ToLocalTime(), mContext.PlayerID);
            mContext.TaskQueue.AddTask(new CheckBattle(mContext), DeltaTime.OneSec);
        }

        /// <summary>
        /// Bound to StartBattle replies. A true value resets the state and flags and sends a new
        /// join request; false only logs, and nothing further is queued.
        /// </summary>
        private void AcceptStateFailed(IDataStruct resp)
        {
            var resetDt = resp as ObjectValueBoolean;
            Log.i("AcceptStateFailed pid {0}, state {1}", mContext.PlayerID, resetDt);
            
            if (resetDt.value == true)
            {
                Log.i("Returning to matchmaker state. pid {0}", mContext.PlayerID);
                ResetCurrentState();
                SendJoinBattle();
            }
            else
            {
                Log.i("Returning to MainMenu state. pid {0}", mContext.PlayerID);
            }
        }

        private void CheckWaitingCallback(IDataStruct resp)
        {
            var jr = resp as JoinBattleState;
            Log.i("CheckTeamCallback {0}, pid {1}", jr.state, mContext.PlayerID);
            ProcessCurrentStateChange(jr.state);
        }

        private void ProcessCurrentStateChange(JoinBattleState.State state)
        {
            mCurrentBattleState = state;
            // Seeded from the current tick count cast to int and used only for the AcceptTeam
            // delay, e.g. NextDouble 0.4 gives 5 * 0.4 = 2 seconds.
            Random rand = new Random((int)DateTime.UtcNow.Ticks);

                switch (mCurrentBattleState)
                {
                    case JoinBattleState.State.WaitAcceptTeam:
                        Log.i("Send AcceptTeam pid {0}", mContext.PlayerID);
                        // The first WaitAcceptTeam sends AcceptTeam after a random delay under
                        // five seconds; every later one polls CheckTeam after three seconds.
                        if (mWaitAcceptTeamSend)
                        {
                            mContext.TaskQueue.AddTask(new Cleint.Bot.CheckTeam(mContext), mLongDelay);
                        }
                        else
                        {
                            mContext.TaskQueue.AddTask(new AcceptTeam(mContext), DeltaTime.FromSeconds(5 * rand.NextDouble()));
                        }
                        mWaitAcceptTeamSend = true;
                        break;
                    case JoinBattleState.State.WaitAcceptHeroes:
                        Log.i("Send SetHero pid {0}", mContext.PlayerID);
                        if (mWaitAcceptHeroesSend)
                        {
                            mContext.TaskQueue.AddTask(new CheckHero(mContext), mLongDelay);
                        }
                        else
                        {
                            // The first WaitAcceptHeroes runs ViewHero and, once it calls back,
                            // polls CheckHero after three seconds; later ones poll CheckHero
                            // directly.
                            mContext.TaskQueue.AddTask(new ViewHero(mContext, () =>
                            {
                                mContext.TaskQueue.AddTask(new CheckHero(mContext), mLongDelay);
                            }));
                        }
                        mWaitAcceptHeroesSend = true;

                        break;

                    case JoinBattleState.State.WaitStartBattle:
                        Log.i("Send CheckBattle pid {0}", mContext.PlayerID);
                        mContext.TaskQueue.AddTask(new CheckBattle(mContext), DeltaTime.OneSec);
                        break;

                    // ProcessBattle asks for the battle node. States not listed here, such as
                    // Break, queue nothing, so the flow stops.
                    case JoinBattleState.State.ProcessBattle:
                        Log.i("ProcessBattle for {0}", mContext.PlayerID);
                        mContext.TaskQueue.AddTask(new GetBattleNode(mContext), DeltaTime.OneSec);
                        break;

                    case JoinBattleState.State.WaitAddTime:
                        Log.i("waitaddtime for {0}", mContext.PlayerID);
                        mContext.TaskQueue.AddTask(new CheckBattle(mContext), DeltaTime.OneSec);
                        break;
                }
        }

        private void GetBattleNodeCallback(IDataStruct data)
        {
            Log.i("GetBattleNodeCallback for pid {0}", mContext.PlayerID);
            var result = data as AcceptBattleResponse;
            // A FirstBattleDescription payload gets its own error log, and any other payload that
            // is not an AcceptBattleResponse is logged as null; in both cases the callback is
            // skipped.
            if (result == null)
            {
                var fbd = data as FirstBattleDescription;
                if (fbd != null)
                {
                    Log.e("YOU ARE TRYING TO START FIRST BATTLE WITH SkipFirstBattle=false. SET IT TRUE! OR NOTHING!");
                    return;
                }
                Log.e("Null in GetBattleNodeCallback");
                return;
            }
            mCallback(result);
        }
    }
}
