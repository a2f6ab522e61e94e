/*
 * Bot commands that read quest slot state. GetSlotsInfo asks for daily, timed and bonus slots,
 * logs each slot and queues a CheckSlots for every daily slot marked complete; its optional
 * callback reports whether the request succeeded. CheckSlots asks about one slot id and logs the
 * result the same way. For each daily slot still reported complete it queues another CheckSlots,
 * so checks keep repeating while a slot stays complete.
 */
using Meta.Client.Network;
using Network;
using static Shared.Meta.Quests;
using Shared.Protocol.Quests;
using MetaGame;
using static Log;

namespace Client.Bot.Quests
{   
    class CheckSlots : BaseBotMetaCommand, INetworkResponseListener
    {
        /// <summary>
        /// The single slot id sent in each request.
        /// </summary>
        private readonly int _slotId;

        public CheckSlots(BotClientContext context, int slotId) : base(context)
        {
            _slotId = slotId;
        }

        public override void ProcessCommand()
        {
            var request = new CheckSlotsRequest()
            {
                slotIds = new int[] { _slotId }
            };

            // The two extra arguments, false and 0.0, are passed to SendQuery as given;
            // GetSlotsInfo uses the shorter overload.
            var response = mContext.Meta.SendQuery(MetaCommand.Quests,
                (byte)QuestsSubCommand.CheckSlots,
                request,
                this, false, 0.0)
                .ResponseHandler((responseCheckSlots) =>
                {
                    LogResponse("Quests.CheckSlots", responseCheckSlots, mContext);
                    // Any non-success state ends the handler after logging, and nothing is
                    // requeued.
                    if (responseCheckSlots.ResponseState != Error.Success) return;
                    // A direct cast: a payload of another type throws InvalidCastException, while
                    // null is caught by the check below.
                    var checkSlotsResponse = (CheckSlotsResponse)responseCheckSlots.ResponseData;
                    if (checkSlotsResponse != null && checkSlotsResponse.Slots != null)
                    {
                        var slots = checkSlotsResponse.Slots;
                        if (slots.DailySlotInfos != null && slots.DailySlotInfos.Length > 0)
                        {
                            foreach (var slot in slots.DailySlotInfos)
                            {
                                Log.i("[DAILY SLOT INFO] ST: {0}; QT: {1}; CV: {2}; S: {3}", slot.typeId,
                                    slot.questTypeId, slot.counterValue, slot.complete);
                                // Example: a reply with daily slots of typeId 1 complete and
                                // typeId 2 not complete queues one CheckSlots, for slot 1.
                                if (slot.complete)
                                {
                                    mContext.TaskQueue.AddTask(new CheckSlots(mContext, slot.typeId));
                                }
                            }
                        }
                        // Non-daily slots are only logged and never rechecked.
                        if (slots.SlotInfos != null && slots.SlotInfos.Length > 0)
                        {
                            foreach (var slot in slots.SlotInfos)
                            {
                                Log.i("[SLOT INFO] ST: {0}; QT: {1}; CV: {2}; S: {3}", slot.typeId,
                                    slot.questTypeId, slot.counterValue, slot.complete);
                            }
                        }
                    }
                });
        }
    }

    class GetSlotsInfo : BaseBotMetaCommand, INetworkResponseListener
    {
        public delegate void OnResponseCallback(bool succeeded);

        /// <summary>
        /// Optional; null skips every notification.
        /// </summary>
        OnResponseCallback _callback;

        public GetSlotsInfo(BotClientContext context, OnResponseCallback callback = null)
            : base(context)
        {
            _callback = callback;
        }

        public override void ProcessCommand()
        {
            var request = new GetSlotsInfoRequest
            {
                SlotType = SlotType.Daily_Or_Timed_Or_Bonus
            };

            var response = mContext.Meta.SendQuery(MetaCommand.Quests,
                (byte)QuestsSubCommand.GetSlotsInfo,
                request,
                this)
                .ResponseHandler((responseGetSlotsInfo) =>
                 {
                     LogResponse("Quests.GetSlotsInfo", responseGetSlotsInfo, mContext);
                     // On failure the callback gets false, and nothing is logged beyond the
                     // response line.
                     if (responseGetSlotsInfo.ResponseState != Error.Success)
                     {
                         if (_callback != null)
                         {
                             _callback(false);
                         }
                         return;
                     }
                     var slotsResponse = (GetSlotsInfoResponse) responseGetSlotsInfo.ResponseData;
                     // A null or empty slot set still ends with the callback reporting success.
                     if (slotsResponse != null && slotsResponse.Slots != null)
                     {
                         var slots = slotsResponse.Slots;
                         if (slots.DailySlotInfos != null && slots.DailySlotInfos.Length > 0)
                         {
                             foreach (var slot in slots.DailySlotInfos)
                             {
                                 Log.i("[DAILY SLOT INFO] ST: {0}; QT: {1}; CV: {2}; S: {3}", slot.typeId, slot.questTypeId,
                                     slot.counterValue, slot.complete);
                                 if (slot.complete)
                                 {
                                     // Complete daily slots are handed to CheckSlots, which keeps
                                     // rechecking them.
                                     mContext.TaskQueue.AddTask(new CheckSlots(mContext, slot.typeId));
                                 }
                             }
                         }
                         if (slots.SlotInfos != null && slots.SlotInfos.Length > 0)
                         {
                             foreach (var slot in slots.SlotInfos)
                             {
                                 Log.i("[SLOT INFO] ST: {0}; QT: {1}; CV: {2}; C: {3}", slot.typeId, slot.questTypeId,
                                     slot.counterValue, slot.complete);
                             }
                         }
                     }

                     // The failure path returned earlier, so this call always passes true.
                     if (_callback != null)
                     {
                         _callback(responseGetSlotsInfo.ResponseState == Error.Success);
                     }
                 });
        }
    }
}
