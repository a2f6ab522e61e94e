/*
 * Stand-in game servers: the meta server's Battle/SaveBattleResult (matchmaking is in
 * Matchmaking.cs): the SaveAsyncBattleResultRequest is validated as its own Validate()
 * says and stored with the player; the player's result (the entry with its id, else the first)
 * counts toward its async PvP wins and defeats and its quest slots; the answer is a
 * SaveAsyncBattleResultResponse with a new battle id, and UpdateCommonData is pushed. The result
 * of a mission of the PVE campaign (a SaveAsyncPveBattleResultRequest naming one) is the
 * campaign's (MissionHandlers.cs); one naming another mission is stored as any other.
 */
using System.Linq;

using MetaGame;
using Shared.Meta;
using Shared.Protocol;

namespace Servers
{
    public static class Battles
    {
        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Battle, (byte)BattleSubCommand.SaveBattleResult, SaveBattleResult);
        }

        internal static Answer SaveBattleResult(MetaCall call)
        {
            var request = call.Data as SaveAsyncBattleResultRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid SaveAsyncBattleResultRequest");
            }

            var player = call.Player;
            var mine = request.Results.FirstOrDefault(r => r.PlayerId == player.PlayerId) ?? request.Results[0];
            var pve = request as SaveAsyncPveBattleResultRequest;
            if (pve != null && MissionHandlers.IsCampaignMission(pve.MissionId))
            {
                return MissionHandlers.SavePveResult(call, pve, mine);
            }
            player.BattleResults.Add(request);
            if (request.BattleType == BattleType.AsyncPVP && mine.ResultType == BattleResultType.Win)
            {
                player.AsyncPvpWins++;
            }
            else if (request.BattleType == BattleType.AsyncPVP && mine.ResultType == BattleResultType.Defeat)
            {
                player.AsyncPvpDefeats++;
            }

            int quests = QuestSlots.CountBattle(call.State, player, request.BattleType, mine.ResultType, mine.HeroDescriptionId);
            long battleId = call.State.NextBattleId();
            call.Push(player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(player));
            return Answer.Ok(new SaveAsyncBattleResultResponse(battleId, null), "battle " + battleId + ": " + request.BattleType + " " + mine.ResultType
                + " with hero " + mine.HeroDescriptionId + ", " + request.Results.Length + " results, " + quests + " quest slots advanced");
        }
    }
}
