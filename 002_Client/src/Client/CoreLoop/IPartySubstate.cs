/*
 * Party management. It creates a party for a battle script and competition type, locks and
 * releases it, invites and removes players by id, and reports leadership, membership, competition
 * and script type, maximum and current size, and readiness. Events announce creation, destruction,
 * invites, removals, member list updates and invite changes. Callers can query each player's
 * invite status and get the member ids as an array.
 */
using System;
using Shared.Battle;
using Shared.CommonData;
using Shared.Protocol;
using Shared.Meta;
using Shared.Meta.Parties;

namespace Client.CoreLoop
{
    public interface IPartySubstate
    {
        void CreateParty(BattleScriptType battleScriptType, BattleCompetitionType competitionType, bool isPlayerInGroup);
        void LockParty();
        void ReleaseParty();
        void InvitePlayerToParty(long playerId);
        void RemovePlayerFromParty(long playerId);
        bool IsUserInParty(long playerId);

        bool IsPlayerPartyLeader { get; }
        bool IsPlayerInParty { get; }
        BattleCompetitionType CompetitionType { get; }
        BattleScriptType BattleScriptType { get; }
        int MaxPartyMembersCount { get; }
        int PartyMembersCount { get; }
        bool IsPartyReadyToGo { get; }

        event Action OnPartyCreated;
        event Action OnPartyDestroyed;
        event Action<long> OnInvitePlayerToParty;
        event Action<long> OnRemovePlayerFromParty;
        event Action<long[]> OnPartyUpdated;
        event Action OnInviteUpdated;

        FriendInviteStatus GetInviteStatus(long playerId);
        long[] GetPartyMembers();
    }
}
