/*
 * Stand-in game servers: the meta server's PVE campaign. The missions, their chapters (acts), the
 * mission tokens an automatic completion costs and the loot of a win are the game's own data
 * (Assets/LogicResources/Runtime/Data/MissionsData.bytes, found as the quests are). A player starts
 * with StartTokens mission tokens (the inventory item of the MISSION_TOKENS currency) and no mission
 * played; on the session's acknowledgement it gets its missions, acts and inventory.
 *  - Battle/SaveBattleResult with a SaveAsyncPveBattleResultRequest naming a mission of the
 *    campaign (Battles.cs hands it here): its act must be the mission's (else BadRequest), the
 *    mission open, its parents completed (else AccessDenied); an automatic one costs the mission's
 *    AutocompletePrice in tokens (else NotEnoughResources). A completed one counts its stars (the
 *    best kept) and pays the loot's soft currency; the answer's rewards list it (a resource
 *    reward's subtype is a RewardResourcesSubtype). Pushes the common data, the missions, the
 *    acts (an act's stars: the fewest of its missions once all are completed, else 0) and the
 *    inventory.
 *  - PVE_MISSIONS/CLAIM_ACT_REWARD: an act with three stars whose reward is not taken yet (else
 *    AccessDenied, or AlreadyPurchased once taken) gives ActRewardHard hard currency; pushes the
 *    common data and the acts; the answer is the rewards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using MetaGame;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;
using Shared.Protocol.Rewards;

namespace Servers
{
    public static class MissionHandlers
    {
        public const int StartTokens = 5;
        public const int ActRewardHard = 20;

        private static MissionsData sMissions;
        private static InventoryDescriptions sItems;

        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.PVE_MISSIONS, (byte)MissionsCommand.CLAIM_ACT_REWARD, ClaimActReward);
        }

        /// <summary>The game's missions.</summary>
        public static MissionsData Missions
        {
            get
            {
                if (sMissions == null)
                {
                    var missions = new MissionsData();
                    missions.Init(File.ReadAllBytes(ArtefactHandlers.DataFile("MissionsData.bytes")));
                    sItems = new InventoryDescriptions();
                    sItems.Init(File.ReadAllBytes(ArtefactHandlers.DataFile("Inventory.bytes")));
                    sMissions = missions;
                }
                return sMissions;
            }
        }

        /// <summary>The inventory item the mission tokens are counted in.</summary>
        public static short TokensItem
        {
            get { return ItemOf(CurrencyItemType.MISSION_TOKENS); }
        }

        /// <summary>The inventory item of a currency (a reward's subtype names it).</summary>
        private static short ItemOf(CurrencyItemType currency)
        {
            var missions = Missions;
            return sItems.GetCurrencyItemData(currency).Id;
        }

        /// <summary>Whether the mission is one of the campaign's (its chapter known).</summary>
        public static bool IsCampaignMission(string missionId)
        {
            var mission = Missions.GetMission(missionId);
            return mission != null && mission.ParentChapter != null;
        }

        public static Shared.Protocol.PlayerContext.PveMissions MissionsOf(Account player)
        {
            return new Shared.Protocol.PlayerContext.PveMissions(player.PveMissions.Values.ToArray());
        }

        public static Shared.Protocol.PlayerContext.PveActs ActsOf(Account player)
        {
            var acts = new List<PveAct>();
            foreach (var difficulty in Missions.Difficulties)
            {
                foreach (var chapter in difficulty.ChaptersInfo)
                {
                    bool rewarded = player.PveActsRewarded.Contains(chapter.Uid);
                    short stars = ActStars(player, chapter);
                    if (stars > 0 || rewarded)
                    {
                        acts.Add(new PveAct { ActId = chapter.Uid, Stars = stars, RewardUtilized = rewarded });
                    }
                }
            }
            return new Shared.Protocol.PlayerContext.PveActs(acts.ToArray());
        }

        public static Inventory InventoryOf(Account player)
        {
            if (!player.Inventory.ContainsKey(TokensItem))
            {
                player.Inventory[TokensItem] = StartTokens;
            }
            return new Inventory(player.Inventory.Select(i => new InventoryItem { DescriptionId = i.Key, Count = i.Value }).ToArray());
        }

        private static short ActStars(Account player, IChapterInfo chapter)
        {
            int stars = 3;
            foreach (var mission in chapter.MissionsInfo)
            {
                PveMission data;
                if (!player.PveMissions.TryGetValue(mission.Uid, out data) || !data.Completed)
                {
                    return 0;
                }
                stars = System.Math.Min(stars, data.Stars);
            }
            return (short)stars;
        }

        private static bool IsOpen(Account player, IMissionInfo mission)
        {
            foreach (var parent in mission.ParentMissions)
            {
                PveMission data;
                if (parent == null || !player.PveMissions.TryGetValue(parent.Uid, out data) || !data.Completed)
                {
                    return false;
                }
            }
            return true;
        }

        internal static Answer SavePveResult(MetaCall call, SaveAsyncPveBattleResultRequest request, BattlePlayerResult mine)
        {
            var player = call.Player;
            var mission = Missions.GetMission(request.MissionId);
            if (mission == null || mission.ParentChapter == null || mission.ParentChapter.Uid != request.ActId)
            {
                return Answer.Fail(Error.BadRequest, "no mission " + request.MissionId + " in act " + request.ActId);
            }
            if (!IsOpen(player, mission))
            {
                return Answer.Fail(Error.AccessDenied, "mission " + mission.Uid + " is not open");
            }
            InventoryOf(player);
            int tokens = player.Inventory[TokensItem];
            if (request.Automatic)
            {
                if (tokens < mission.AutocompletePrice)
                {
                    return Answer.Fail(Error.NotEnoughResources, "mission " + mission.Uid + ": " + tokens + " tokens, the automatic completion costs " + mission.AutocompletePrice);
                }
                player.Inventory[TokensItem] = tokens - mission.AutocompletePrice;
            }

            PveMission data;
            if (!player.PveMissions.TryGetValue(mission.Uid, out data))
            {
                data = new PveMission { MissionId = mission.Uid };
                player.PveMissions[mission.Uid] = data;
            }
            data.Attempts++;
            RewardsResponse rewards = null;
            bool won = request.Completed && mine.ResultType != BattleResultType.Defeat && mine.ResultType != BattleResultType.Leave;
            if (won)
            {
                data.Completed = true;
                data.Stars = (short)System.Math.Max(data.Stars, request.Stars);
                int soft = mission.WinLootData.SoftCurrency;
                player.Balance = player.Balance.Add(new Currencies(0, soft, 0, 0));
                rewards = new RewardsResponse { WinRewards = new[] { new RewardInfo { Type = RewardType.Resources, Subtype = (short)RewardResourcesSubtype.Soft, Value = soft } } };
            }
            player.BattleResults.Add(request);
            long battleId = call.State.NextBattleId();
            call.Push(player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(player));
            call.Push(player, PlayerContextSubCommand.UpdatePveMissions, MissionsOf(player));
            call.Push(player, PlayerContextSubCommand.UpdatePveActs, ActsOf(player));
            call.Push(player, PlayerContextSubCommand.UpdateInventory, InventoryOf(player));
            return Answer.Ok(new SaveAsyncBattleResultResponse(battleId, rewards), "battle " + battleId + ": mission " + mission.Uid
                + (request.Automatic ? " completed automatically" : won ? " won" : " lost") + ", " + data.Stars + " stars, "
                + player.Inventory[TokensItem] + " tokens left");
        }

        private static Answer ClaimActReward(MetaCall call)
        {
            var request = call.Data as PveActRewarRequest;
            var chapter = request != null ? Missions.GetChapter(request.ActId) : null;
            if (chapter == null)
            {
                return Answer.Fail(Error.BadRequest, "no act " + (request != null ? request.ActId : "named"));
            }
            var player = call.Player;
            if (player.PveActsRewarded.Contains(chapter.Uid))
            {
                return Answer.Fail(Error.AlreadyPurchased, "the reward of act " + chapter.Uid + " is taken");
            }
            if (ActStars(player, chapter) != 3)
            {
                return Answer.Fail(Error.AccessDenied, "act " + chapter.Uid + " is not mastered");
            }
            player.PveActsRewarded.Add(chapter.Uid);
            player.Balance = player.Balance.Add(new Currencies(ActRewardHard, 0, 0, 0));
            call.Push(player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(player));
            call.Push(player, PlayerContextSubCommand.UpdatePveActs, ActsOf(player));
            return Answer.Ok(new RewardsResponse { BaseRewards = new[] { new RewardInfo { Type = RewardType.Resources, Subtype = (short)RewardResourcesSubtype.Hard, Value = ActRewardHard } } },
                "act " + chapter.Uid + ": reward " + ActRewardHard + " hard");
        }
    }
}
