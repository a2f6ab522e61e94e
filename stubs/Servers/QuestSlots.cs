/*
 * Stand-in game servers: the quests data and each player's quest slots. The data is the game's own
 * QuestsFullData.xml (Assets/LogicResources/Runtime/Data/Quests, the path Quests names), read
 * with Quests.Common.XmlQuestsReader and Quests.Server.ConvertFrom. Every enabled slot of the data
 * holds one quest of its basket at a time with a counter; saved battle results advance the
 * counters (Battles.cs), Quests/GetSlotsInfo lists the slots, and Quests/CheckSlots collects the
 * reward of each completed slot named (the resources go to the balance, pushed as
 * UpdateCommonData) and gives the slot the basket's next quest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using MetaGame;
using Shared.Meta;
using Shared.Protocol.Quests;
using Shared.Protocol.Rewards;

namespace Servers
{
    public static class QuestSlots
    {
        public sealed class SlotState
        {
            public Quests.ISlot Slot;
            public Quests.IBasket Basket;
            public int QuestIndex;
            public short Counter;

            public Quests.IQuest Quest
            {
                get
                {
                    var quests = Basket.Quests;
                    return quests[QuestIndex % quests.Length].Quest;
                }
            }

            /// <summary>The first condition's counter target, as the client shows it.</summary>
            public int Target
            {
                get { return Quest.Conditions.Length > 0 ? Quest.Conditions[0].Iterations : 0; }
            }

            public bool Complete
            {
                get { return Counter >= Target; }
            }
        }

        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Quests, (byte)QuestsSubCommand.GetSlotsInfo, GetSlotsInfo);
            meta.Register(MetaCommand.Quests, (byte)QuestsSubCommand.CheckSlots, CheckSlots);
        }

        /// <summary>The file the game's code names, found from the working folder or the program's folder upwards.</summary>
        public static string DefaultQuestsFile
        {
            get
            {
                string relative = Path.Combine(Quests.QUESTS_DATA_SERVER_PATH, Quests.Common.XmlQuestsReader.QUESTS_FILE_NAME);
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (var folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
                    {
                        string path = Path.Combine(folder.FullName, relative);
                        if (File.Exists(path))
                        {
                            return path;
                        }
                    }
                }

                return relative;
            }
        }

        /// <summary>Throws InvalidDataException when the file is missing or has no quests.</summary>
        public static Quests.Server.Descriptions LoadQuests(string file)
        {
            file = file ?? DefaultQuestsFile;
            var editor = File.Exists(file) ? new Quests.Common.XmlQuestsReader(file).Read() : null;
            if (editor == null)
            {
                throw new InvalidDataException("Cannot read the quests data " + Path.GetFullPath(file));
            }

            return Quests.Server.ConvertFrom(editor);
        }

        /// <summary>The player's slots, made on first use: each enabled slot of the data with a non-empty basket.</summary>
        public static List<SlotState> Of(GameState state, Account player)
        {
            if (player.Slots == null)
            {
                player.Slots = new List<SlotState>();
                foreach (var slot in state.QuestData.Slots)
                {
                    var basket = state.QuestData.FindBasketById(slot.AttachedBasketId);
                    if (slot.IsEnabled && basket != null && basket.Quests.Length > 0)
                    {
                        // Slots sharing a basket start on different quests.
                        player.Slots.Add(new SlotState { Slot = slot, Basket = basket, QuestIndex = player.Slots.Count });
                    }
                }
            }

            return player.Slots;
        }

        /// <summary>Advances the counter of each slot whose quest's first condition the battle meets; the number advanced.</summary>
        public static int CountBattle(GameState state, Account player, BattleType type, BattleResultType result, short heroId)
        {
            int advanced = 0;
            foreach (var slot in Of(state, player))
            {
                var condition = slot.Quest.Conditions.Length > 0 ? slot.Quest.Conditions[0].IncrementCondition : null;
                if (condition == null || slot.Complete || (condition.BattleType & type) == 0
                    || (condition.BattleResult == Quests.BattleResult.Win && result != BattleResultType.Win)
                    || (condition.BattleResult == Quests.BattleResult.Defeat && result != BattleResultType.Defeat)
                    || (condition.HeroDescriptionIds.Length > 0 && !condition.HeroDescriptionIds.Contains(heroId)))
                {
                    continue;
                }

                slot.Counter++;
                advanced++;
            }

            return advanced;
        }

        private static Answer GetSlotsInfo(MetaCall call)
        {
            // The game's callers send a GetSlotsInfoRequest or nothing (all slots).
            var request = call.Data as GetSlotsInfoRequest;
            var type = request != null ? request.SlotType : Quests.SlotType.Daily_Or_Timed_Or_Bonus;
            var info = Info(call.State, call.Player, type);
            return Answer.Ok(new GetSlotsInfoResponse { Slots = info }, type + ": " + Describe(info));
        }

        private static Answer CheckSlots(MetaCall call)
        {
            var request = call.Data as CheckSlotsRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid CheckSlotsRequest");
            }

            var slots = Of(call.State, call.Player);
            var checkedSlots = new List<SlotState>();
            foreach (int id in request.slotIds.Distinct())
            {
                var slot = slots.FirstOrDefault(s => s.Slot.Id == id);
                if (slot == null)
                {
                    return Answer.Fail(Error.SlotNotFound, "slot " + id);
                }

                checkedSlots.Add(slot);
            }

            var reward = new Currencies();
            var done = new List<string>();
            foreach (var slot in checkedSlots.Where(s => s.Complete))
            {
                var resources = slot.Quest.Reward != null ? slot.Quest.Reward.resources : null;
                if (resources != null)
                {
                    reward = reward.Add(resources);
                }

                done.Add("slot " + slot.Slot.Id + " quest " + slot.Quest.Id);
                slot.QuestIndex++;
                slot.Counter = 0;
            }

            if (!reward.IsZero())
            {
                call.Player.Balance = call.Player.Balance.Add(reward);
                call.Push(call.Player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(call.Player));
            }

            var info = Info(call.State, call.Player, Quests.SlotType.Daily_Or_Timed_Or_Bonus);
            var response = new CheckSlotsResponse { Slots = info, Rewards = new RewardsResponse { BaseRewards = RewardInfos(reward) } };
            return Answer.Ok(response, done.Count == 0 ? "nothing completed" : string.Join(", ", done) + " done, reward " + ShopHandlers.Text(reward));
        }

        private static SlotsInfo Info(GameState state, Account player, Quests.SlotType type)
        {
            var slots = Of(state, player);
            Func<SlotState, SlotInfo> info = s => new SlotInfo { typeId = s.Slot.Id, questTypeId = s.Quest.Id, counterValue = s.Counter, complete = s.Complete };
            bool daily = (type & Quests.SlotType.DAILY) != 0;
            bool others = (type & (Quests.SlotType.TIMED | Quests.SlotType.BONUS)) != 0;
            return new SlotsInfo
            {
                // Daily slots come back with the next UTC midnight.
                DailySlotsReviveTime = (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds,
                DailySlotsReviveCount = 0,
                DailySlotInfos = daily ? slots.Where(s => s.Slot.IsDaily).Select(info).ToArray() : new SlotInfo[0],
                SlotInfos = others ? slots.Where(s => !s.Slot.IsDaily).Select(info).ToArray() : new SlotInfo[0],
            };
        }

        private static RewardInfo[] RewardInfos(Currencies reward)
        {
            var infos = new List<RewardInfo>();
            Action<RewardResourcesSubtype, int> add = (subtype, value) =>
            {
                if (value > 0)
                {
                    infos.Add(new RewardInfo { Type = RewardType.Resources, Subtype = (short)subtype, Value = value });
                }
            };
            add(RewardResourcesSubtype.Uncom, reward.UncomValue);
            add(RewardResourcesSubtype.Rare, reward.RareValue);
            add(RewardResourcesSubtype.Hard, reward.HardValue);
            add(RewardResourcesSubtype.Soft, reward.SoftValue);
            return infos.ToArray();
        }

        private static string Describe(SlotsInfo info)
        {
            return string.Join(", ", info.DailySlotInfos.Concat(info.SlotInfos)
                .Select(s => "slot " + s.typeId + " quest " + s.questTypeId + " " + s.counterValue + (s.complete ? " complete" : string.Empty)));
        }
    }
}
