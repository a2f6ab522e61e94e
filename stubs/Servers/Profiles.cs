/*
 * Stand-in game servers: the meta server's profiles (command PROFILE, sub-commands ProfileSubCommand).
 *  - GetRates: the rates of the player the ProfileRequest names, from what the server keeps of it:
 *    its name, its async PvP wins and defeats, and from the battle results it saved (its own entry
 *    in each, else the first) its longest run of wins. The battle counts the results do not carry
 *    (kills, deaths, towers...) are 0. An unknown player is refused PlayerNotFound.
 */
using System;
using System.Linq;

using MetaGame;
using Shared.Meta;
using Shared.Protocol;

namespace Servers
{
    public static class Profiles
    {
        public static void Register(MetaServer meta)
        {
            meta.Register((MetaCommand)Protocol.Command.PROFILE, (byte)ProfileSubCommand.GetRates, GetRates);
        }

        private static Answer GetRates(MetaCall call)
        {
            var request = call.Data as ProfileRequest;
            if (request == null)
            {
                return Answer.Fail(Error.BadRequest, "no ProfileRequest");
            }
            var player = call.State.FindById(request.PlayerId);
            if (player == null)
            {
                return Answer.Fail(Error.PlayerNotFound, "player " + request.PlayerId);
            }

            var rates = new ProfileRatesResponse
            {
                PlayerName = player.Name,
                AsyncPvpWins = player.AsyncPvpWins,
                AsyncPvpDefeats = player.AsyncPvpDefeats,
            };
            int streak = 0;
            foreach (var battle in player.BattleResults)
            {
                var mine = battle.Results.FirstOrDefault(r => r.PlayerId == player.PlayerId) ?? battle.Results[0];
                streak = mine.ResultType == BattleResultType.Win ? streak + 1 : 0;
                rates.MaxWinStreakCount = Math.Max(rates.MaxWinStreakCount, streak);
            }
            return Answer.Ok(rates, player + ": " + player.BattleResults.Count + " battles, a longest run of " + rates.MaxWinStreakCount + " wins");
        }
    }
}
