/*
 * Stand-in game servers: the meta server's party (friend group) invitations among the server's
 * players. A player invites a confirmed friend (FriendGroupInvite): the invitation is kept on the
 * invited player and pushed to it (Player.FriendGroupInvite with FriendGroupInviteData: the
 * inviter, the time it expires); the invited player confirms it (FriendGroupConfirmInvite: both
 * are then in the inviter's party) or rejects it (FriendGroupRejectInvite). Each request names the
 * other player by an ObjectValueLong; an answer to an invitation that is not there is refused.
 */
using MetaGame;
using Shared;
using Shared.Protocol;

namespace Servers
{
    public static class Parties
    {
        public const int InviteSeconds = 60;

        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupInvite, Invite);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupConfirmInvite, ConfirmInvite);
            meta.Register(MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupRejectInvite, RejectInvite);
        }

        private static Answer Invite(MetaCall call)
        {
            Account other;
            Answer bad;
            if (!PlayerHandlers.FindOther(call, out other, out bad))
            {
                return bad;
            }

            if (!PlayerHandlers.HasStatus(call.Player, other, FriendRequestStatus.Confirmed))
            {
                return Answer.Fail(Error.FriendNotFound, "to " + other);
            }

            if (other.PartyLeader != 0)
            {
                return Answer.Fail(Error.FriendGroupAlreadyInGroup, "to " + other);
            }

            other.PartyInvites.Add(call.Player.PlayerId);
            int expiry = (int)(UnixTime.UnixTimeNow() + InviteSeconds);
            call.Push(other, MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupInvite, new FriendGroupInviteData(call.Player.PlayerId, call.Player.Name, string.Empty, expiry));
            return Answer.Ok(null, "to " + other);
        }

        private static Answer ConfirmInvite(MetaCall call)
        {
            Account inviter;
            Answer bad;
            if (!PlayerHandlers.FindOther(call, out inviter, out bad))
            {
                return bad;
            }

            if (!call.Player.PartyInvites.Remove(inviter.PlayerId))
            {
                return Answer.Fail(Error.FriendGroupConfirmFail, "from " + inviter + ": no invitation");
            }

            if (inviter.PartyLeader == 0)
            {
                inviter.PartyLeader = inviter.PlayerId;
            }

            call.Player.PartyLeader = inviter.PartyLeader;
            return Answer.Ok(null, "from " + inviter + ": in the party of pid " + inviter.PartyLeader);
        }

        private static Answer RejectInvite(MetaCall call)
        {
            Account inviter;
            Answer bad;
            if (!PlayerHandlers.FindOther(call, out inviter, out bad))
            {
                return bad;
            }

            if (!call.Player.PartyInvites.Remove(inviter.PlayerId))
            {
                return Answer.Fail(Error.FriendGroupRejectFail, "from " + inviter + ": no invitation");
            }

            return Answer.Ok(null, "from " + inviter);
        }
    }
}
