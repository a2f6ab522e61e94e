/*
 * Drives a friendship test loop for one bot. Constructing FriendListTest queues a repeating
 * FriendStatistic poll and a repeating FriendListPart poll, and running it offers friendship to
 * nearby player ids. Each FriendListPart reply is scanned: the first incoming request this context
 * sees is rejected and later ones are confirmed, and the first confirmed friendship is broken.
 * These once-only choices are kept as flags in the context's Vars, so they hold across every
 * command that shares that context.
 */
using System;
using Meta.Client.Network;
using Network;
using Shared;
using Shared.Protocol;
using MetaGame;
using Shared.BinarySerializer;

namespace Client.Bot
{
    class FriendListPart : BaseBotMetaCommand, INetworkResponseListener
    {
        /// <summary>
        /// Vars keys used as once-per-context flags; only whether a value is set is checked, never
        /// the value itself.
        /// </summary>
        private const string REJECT_TEST = "RejectTest";
        private const string BREAK_TEST  = "BreakTest";

        public FriendListPart(BotClientContext context) : base(context) { }

        public override void ProcessCommand()
        {
            // Returning here also skips the 15-second reschedule, so the polling loop ends once
            // the connection is lost.
            if (!mContext.Meta.Connected)
                return;

            FriendListPartRequest request = new FriendListPartRequest(FriendListPartRequest.Type.All, 0, 15);
            // The response handler always ends by queuing a fresh FriendListPart 15 seconds later,
            // whether or not the reply succeeded.
            mContext.Meta.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.GetFriendListPart, request, this)
                .ResponseHandler((ClientMessage msg) =>
                {
                    // Friends are only parsed when LogResponse returns true; otherwise the reply
                    // is dropped, but the next poll is still queued.
                    if (LogResponse("FriendListPartRequest status={0} for pid={1}", msg, mContext))
                    {
                        FriendListPartResponce responce = msg.ResponseData as FriendListPartResponce;

                        string friendsInfo = string.Empty;
                        for (int i = 0; i < responce.friends.Length; ++i)
                        {
                            FriendInfo friend = responce.friends[i];
                            friendsInfo += string.Format("FriendInfo for pid={0}, name={1}, status={2}, relation={3}\n",
                                friend.playerId, friend.name, friend.onlineStatus, friend.relationship);
                            switch (friend.relationship)
                            {
                                // The first incoming request rejects and sets the flag; every
                                // later incoming request in this context is confirmed instead.
                                case FriendRequestStatus.Incoming:
                                    object var = mContext.Vars.GetVar(REJECT_TEST);
                                    if (var == null)
                                    {
                                        mContext.TaskQueue.AddTask(new Cleint.Bot.RejectFriendship(mContext, friend.playerId));
                                        mContext.Vars.SetVar(REJECT_TEST, true);
                                    }
                                    else 
                                    {
                                        Log.i("Try ConfirmFriendship from pid={0}; to pid={1}", mContext.PlayerID, friend.playerId);
                                        mContext.TaskQueue.AddTask(new ConfirmFriendship(mContext, friend.playerId));
                                    }
                                    break;

                                // Only the first confirmed friend this context sees is broken;
                                // later confirmed entries are left alone.
                                case FriendRequestStatus.Confirmed:
                                    {
                                        object need2Break = mContext.Vars.GetVar(BREAK_TEST);
                                        if (need2Break == null)
                                        {
                                            mContext.TaskQueue.AddTask(new Cleint.Bot.BreakFriendship(mContext, friend.playerId));
                                            mContext.Vars.SetVar(BREAK_TEST, true);
                                        }
                                        break;
                                    }
                            }
                        }
                        Log.i("Received {0} friendships for pid={1}\nData:\n{2}", responce.friends.Length, mContext.PlayerID, friendsInfo);
                    }
                    // Bot lifetime
                    mContext.TaskQueue.AddTask(new FriendListPart(mContext), DeltaTime.FromSeconds(15d));
                });
        }
    }

    class FriendListTest : BaseBotMetaCommand, INetworkResponseListener
    {
        /// <summary>
        /// Half-width of the id window: ids from PlayerID - 5 up to PlayerID + 4 are tried, because
        /// the upper bound is exclusive.
        /// </summary>
        private const int PLAYERID_FRAME = 5;

        /// <summary>
        /// Queuing here starts both polls as soon as the test object is built, before
        /// ProcessCommand runs.
        /// </summary>
        public FriendListTest(BotClientContext context)
            : base(context)
        {
            mContext.TaskQueue.AddTask(new FriendStatistic(mContext));
            mContext.TaskQueue.AddTask(new FriendListPart(mContext));
        }

        public override void ProcessCommand()
        {
            int i = 0;
            // Example: PlayerID 100 walks 95 to 104, skips 100, and gives the nine other ids
            // indexes 0 to 8, so their offers are spaced one second apart.
            for (long pid = mContext.PlayerID - PLAYERID_FRAME; pid < mContext.PlayerID + PLAYERID_FRAME; ++pid)
            {
                if (pid != mContext.PlayerID)
                {
                    // Both calls get the same index, so each id gets one direct offer and, if the
                    // name lookup succeeds, a second offer with the same delay counted from the
                    // reply.
                    _findPlayer(pid, i);
                    _offerFriendship(pid, i++);
                }
            }
        }

        void _findPlayer(long pid, int idx)
        {
            // The lookup name is Guest followed by the id, e.g. Guest95.
            var request = new PlayerNameRequest(string.Format("Guest{0}", pid));
            mContext.Meta.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.FindPlayerByName, request, this)
                .ResponseHandler((ClientMessage msg) =>
                {
                    LogResponse("FindPlayerByName reponse={0}; pid={1}; searchName=" + request.playerName, msg, mContext);
                    if (msg.IsOk)
                    {
                        Log.i("Send OfferFriendship pid={0} to pid={1}", mContext.PlayerID, pid);
                        mContext.TaskQueue.AddTask(new OfferFriendship(mContext, pid), idx * DeltaTime.OneSec);
                    }
                });
        }

        void _offerFriendship(long pid, int idx)
        {
            mContext.TaskQueue.AddTask(new OfferFriendship(mContext, pid), idx * DeltaTime.OneSec);
        }
    }

    class FriendStatistic : BaseBotMetaCommand, INetworkResponseListener
    {
        public FriendStatistic(BotClientContext context) : base(context) { }

        public override void ProcessCommand()
        {
            this.mContext.Meta.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.GetFriendStatistic, null, this)
                .ResponseHandler((ClientMessage msg) =>
                {
                    LogResponse("GetFriendStatistic status={0}; pid={1}", msg, mContext);
                    // The statistic poll repeats every 10 seconds only while replies succeed; one
                    // failed reply stops it.
                    if (msg.IsOk)
                    {
                        FriendStatisticResponce responce = msg.ResponseData as FriendStatisticResponce;
                        Log.i("FriendStat for pid={0}: online={1}, uncomfirmInvite={2}", mContext.PlayerID, responce.onlineCount, responce.unconfirmInvite);
                        mContext.TaskQueue.AddTask(new FriendStatistic(mContext), DeltaTime.FromSeconds(10));
                    }
                });
        }
    }

    class OfferFriendship : BaseBotMetaCommand, INetworkResponseListener
    {
        private long mOfferPid;

        public OfferFriendship(BotClientContext context, long pid)
            : base(context)
        {
            mOfferPid = pid;
        }

        public override void ProcessCommand()
        {
            var request = new ObjectValueLong(mOfferPid);
            mContext.Meta.SendQuery(MetaCommand.Player, (byte)PlayerSubCommand.OfferFriendship, request, this)
                .ResponseHandler((ClientMessage msg) => 
                {                     
                    LogResponse("OfferFriendship status={0}; pid={1}; offerTo pid=" + mOfferPid, msg, mContext);
                });
        }
    }
}
