/*
 * Stand-in game servers: the meta server's Player requests, answered from the accounts in
 * GameState: Rename (unique names, PlayerNameRequest.Validate) and the friend requests among the
 * server's players (find by name, offer, confirm, reject, break, list parts, statistics). A
 * friendship is kept on both sides: the offering player holds Outgoing, the other Incoming, and a
 * confirmed one Confirmed on both. Offer, confirm, reject and break name the other player by an
 * ObjectValueLong.
 */
using System.Linq;

using MetaGame;
using Shared.Protocol;

namespace Servers
{
    public static class PlayerHandlers
    {
        public const int MaxFriends = 50;

        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.Rename, Rename);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.FindPlayerByName, FindPlayerByName);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.GetFriendListPart, GetFriendListPart);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.GetFriendStatistic, GetFriendStatistic);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.OfferFriendship, OfferFriendship);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.ConfirmFriendship, ConfirmFriendship);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.RejectFriendship, RejectFriendship);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.BreakFriendships, BreakFriendships);
        }

        private static Answer Rename(MetaCall call)
        {
            var request = call.Data as PlayerNameRequest;
            if (request == null)
            {
                return Answer.Fail(Error.BadRequest, "no PlayerNameRequest");
            }

            if (!request.Validate())
            {
                return Answer.Fail(Error.PlayerNameIncorrect, "'" + request.playerName + "'");
            }

            var owner = call.State.FindByName(request.playerName);
            if (owner != null && owner != call.Player)
            {
                return Answer.Fail(Error.PlayerNameBusy, "'" + request.playerName + "' is " + owner);
            }

            string old = call.Player.Name;
            call.Player.Name = request.playerName;
            call.Push(call.Player, PlayerContextSubCommand.UpdateCommonData, ShopHandlers.CommonData(call.Player));
            return Answer.Ok(null, "'" + old + "' -> '" + request.playerName + "'");
        }

        private static Answer FindPlayerByName(MetaCall call)
        {
            var request = call.Data as PlayerNameRequest;
            if (request == null || !request.Validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid PlayerNameRequest");
            }

            var found = call.State.FindByName(request.playerName);
            if (found == null)
            {
                return Answer.Fail(Error.PlayerNotFound, "'" + request.playerName + "'");
            }

            return Answer.Ok(Info(call.Player, found), "'" + request.playerName + "' is " + found);
        }

        private static Answer GetFriendListPart(MetaCall call)
        {
            var request = call.Data as FriendListPartRequest;
            if (request == null || !request.validate())
            {
                return Answer.Fail(Error.BadRequest, "no valid FriendListPartRequest");
            }

            var friends = call.Player.Friends
                .Where(f => request.type == FriendListPartRequest.Type.All
                    || (request.type == FriendListPartRequest.Type.Confirmed && f.Value == FriendRequestStatus.Confirmed)
                    || (request.type == FriendListPartRequest.Type.Incomming && f.Value == FriendRequestStatus.Incoming)
                    || (request.type == FriendListPartRequest.Type.Outgoing && f.Value == FriendRequestStatus.Outgoing))
                .Skip(request.offset)
                .Take(request.limit)
                .Select(f => Info(call.Player, call.State.FindById(f.Key)))
                .ToArray();
            return Answer.Ok(new FriendListPartResponce(friends), request.type + " from " + request.offset + ": " + friends.Length);
        }

        private static Answer GetFriendStatistic(MetaCall call)
        {
            int online = call.Player.Friends.Count(f => f.Value == FriendRequestStatus.Confirmed && call.State.FindById(f.Key).Online);
            bool invites = call.Player.Friends.Any(f => f.Value == FriendRequestStatus.Incoming);
            return Answer.Ok(new FriendStatisticResponce(online, invites), online + " online, unconfirmed invites: " + invites);
        }

        private static Answer OfferFriendship(MetaCall call)
        {
            Account other;
            Answer bad;
            if (!FindOther(call, out other, out bad))
            {
                return bad;
            }

            FriendRequestStatus status;
            if (call.Player.Friends.TryGetValue(other.PlayerId, out status))
            {
                if (status == FriendRequestStatus.Incoming)
                {
                    // Both offered: they are friends.
                    Relate(call.Player, other, FriendRequestStatus.Confirmed, FriendRequestStatus.Confirmed);
                    return Answer.Ok(null, "to " + other + ", who had offered too: friends");
                }

                return Answer.Fail(status == FriendRequestStatus.Confirmed ? Error.FriendAlreadyPresent : Error.FriendOtherStatus, "to " + other + ": already " + status);
            }

            if (call.Player.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends)
            {
                return Answer.Fail(Error.FriendListFull, "to " + other);
            }

            Relate(call.Player, other, FriendRequestStatus.Outgoing, FriendRequestStatus.Incoming);
            return Answer.Ok(null, "to " + other);
        }

        private static Answer ConfirmFriendship(MetaCall call)
        {
            Account other;
            Answer bad;
            if (!FindOther(call, out other, out bad))
            {
                return bad;
            }

            if (!HasStatus(call.Player, other, FriendRequestStatus.Incoming))
            {
                return Answer.Fail(Error.FriendInviteNotFound, "from " + other);
            }

            Relate(call.Player, other, FriendRequestStatus.Confirmed, FriendRequestStatus.Confirmed);
            return Answer.Ok(null, "from " + other + ": friends");
        }

        private static Answer RejectFriendship(MetaCall call)
        {
            Account other;
            Answer bad;
            if (!FindOther(call, out other, out bad))
            {
                return bad;
            }

            if (!HasStatus(call.Player, other, FriendRequestStatus.Incoming))
            {
                return Answer.Fail(Error.FriendInviteNotFound, "from " + other);
            }

            Unrelate(call.Player, other);
            return Answer.Ok(null, "from " + other);
        }

        private static Answer BreakFriendships(MetaCall call)
        {
            Account other;
            Answer bad;
            if (!FindOther(call, out other, out bad))
            {
                return bad;
            }

            if (!HasStatus(call.Player, other, FriendRequestStatus.Confirmed))
            {
                return Answer.Fail(Error.FriendNotFound, "with " + other);
            }

            Unrelate(call.Player, other);
            return Answer.Ok(null, "with " + other);
        }

        /// <summary>The other player the request names; false with the answer when there is none.</summary>
        internal static bool FindOther(MetaCall call, out Account other, out Answer bad)
        {
            var request = call.Data as ObjectValueLong;
            long playerId = request != null ? request.value : 0;
            other = null;
            bad = default(Answer);
            if (playerId <= 0)
            {
                bad = Answer.Fail(Error.BadRequest, "no ObjectValueLong player id");
                return false;
            }

            if (playerId == call.Player.PlayerId)
            {
                bad = Answer.Fail(Error.FriendInviteYourself, "pid " + playerId);
                return false;
            }

            other = call.State.FindById(playerId);
            if (other == null)
            {
                bad = Answer.Fail(Error.PlayerNotFound, "pid " + playerId);
                return false;
            }

            return true;
        }

        internal static bool HasStatus(Account player, Account other, FriendRequestStatus status)
        {
            FriendRequestStatus current;
            return player.Friends.TryGetValue(other.PlayerId, out current) && current == status;
        }

        private static void Relate(Account player, Account other, FriendRequestStatus mine, FriendRequestStatus theirs)
        {
            player.Friends[other.PlayerId] = mine;
            other.Friends[player.PlayerId] = theirs;
        }

        private static void Unrelate(Account player, Account other)
        {
            player.Friends.Remove(other.PlayerId);
            other.Friends.Remove(player.PlayerId);
        }

        /// <summary>The other player as the player sees it.</summary>
        internal static FriendInfo Info(Account player, Account other)
        {
            FriendRequestStatus relation;
            if (!player.Friends.TryGetValue(other.PlayerId, out relation))
            {
                relation = FriendRequestStatus.Undefined;
            }

            return new FriendInfo(other.PlayerId, other.Name, 1, string.Empty, relation, other.Online ? FriendOnlineStatus.Online : FriendOnlineStatus.Offline);
        }
    }
}
