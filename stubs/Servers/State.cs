/*
 * Stand-in game servers: the state they share, kept in memory for the life of the process. An
 * account is made by the auth server (player id, account key, the session key of its last login)
 * and played through the meta server (name, balance, heroes with their runes and rune sets,
 * friendships, quest slots, saved battle results, reports about it, its device's data, the social
 * accounts bound to it, its push id, tutorial missions and daily reward queue, the connection it is
 * online on), and the statistics events the game sent. Every reader
 * and writer holds GameState.Sync, so the auth server's thread and the meta server's dispatch
 * thread never see a half-made change.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using Servers.Transport;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;

namespace Servers
{
    public sealed class OwnedHero
    {
        public OwnedHero(short id)
        {
            Id = id;
            Runes = new SortedSet<byte>();
            RuneSets = new List<HeroRuneSet>();
        }

        public short Id { get; private set; }

        public SortedSet<byte> Runes { get; private set; }

        public List<HeroRuneSet> RuneSets { get; private set; }
    }

    public sealed class Account
    {
        public Account(long playerId, string accountKey, Currencies balance)
        {
            PlayerId = playerId;
            AccountKey = accountKey;
            Name = "Guest" + playerId;
            Balance = balance;
            Heroes = new SortedDictionary<short, OwnedHero>();
            Friends = new SortedDictionary<long, FriendRequestStatus>();
            BattleResults = new List<SaveAsyncBattleResultRequest>();
        }

        public long PlayerId { get; private set; }

        public string AccountKey { get; private set; }

        /// <summary>The key issued by the last login; the meta connect must bring it as its TOKEN.</summary>
        public string SessionKey;

        public string Name;

        public Currencies Balance;

        public SortedDictionary<short, OwnedHero> Heroes { get; private set; }

        /// <summary>Other player id → this player's side of the relation (Outgoing: this one offered).</summary>
        public SortedDictionary<long, FriendRequestStatus> Friends { get; private set; }

        /// <summary>Made on first use from the quests data (see QuestSlots).</summary>
        public List<QuestSlots.SlotState> Slots;

        public List<SaveAsyncBattleResultRequest> BattleResults { get; private set; }

        /// <summary>The special offers made to this player and not accepted yet (also those expired).</summary>
        public readonly List<Shared.Meta.Offers.SpecialOffer> SpecialOffers = new List<Shared.Meta.Offers.SpecialOffer>();

        /// <summary>Reports other players sent about this one: the reporter's id and the report.</summary>
        public readonly List<KeyValuePair<long, SendReportRequest>> ReportsReceived = new List<KeyValuePair<long, SendReportRequest>>();

        /// <summary>Social accounts bound to this one: platform prefix (fb, gc, gp) → the id there.</summary>
        public readonly Dictionary<string, string> SocialIds = new Dictionary<string, string>();

        /// <summary>The device's language, country, time zone offset and platform, as the client last sent them.</summary>
        public PlayerExtraData ExtraData;

        /// <summary>The artefacts owned (shards and level), by description id, and the black market's slots (made when first needed).</summary>
        public readonly SortedDictionary<short, Shared.Protocol.PlayerContext.Artefact> Artefacts = new SortedDictionary<short, Shared.Protocol.PlayerContext.Artefact>();
        public Shared.Protocol.PlayerContext.ArtefactMarketSlots Market;

        /// <summary>The PVE missions played (by uid), the acts whose reward is taken and the inventory's items (description id → count; see MissionHandlers).</summary>
        public readonly SortedDictionary<string, Shared.Protocol.PlayerContext.PveMission> PveMissions = new SortedDictionary<string, Shared.Protocol.PlayerContext.PveMission>(System.StringComparer.Ordinal);
        public readonly SortedSet<string> PveActsRewarded = new SortedSet<string>(System.StringComparer.Ordinal);
        public readonly SortedDictionary<short, int> Inventory = new SortedDictionary<short, int>();

        public int AsyncPvpWins;
        public int AsyncPvpDefeats;

        /// <summary>The push service's id of the player's device, as the client last registered it.</summary>
        public string PushPlayerId;

        /// <summary>The tutorial's missions (made at the first session) and the daily reward queue: rewards taken, when the next is available (unix seconds).</summary>
        public List<TutorialMission> TutorialMissions;
        public int DailyRewardsTaken;
        public long DailyRewardTime;

        /// <summary>The id of the chat's language room the player is in (Chat.cs); 0 before the first.</summary>
        public long LanguageRoom;

        /// <summary>Players who invited this one to their party, not yet answered (see Parties).</summary>
        public readonly HashSet<long> PartyInvites = new HashSet<long>();

        /// <summary>The leader of this player's party, or 0.</summary>
        public long PartyLeader;

        /// <summary>The meta connection of the acknowledged session, or null.</summary>
        public ServerPeer Peer;

        public bool Online
        {
            get { return Peer != null && Peer.IsConnected; }
        }

        public override string ToString()
        {
            return "pid " + PlayerId + " '" + Name + "'";
        }
    }

    public sealed class GameState
    {
        public readonly object Sync = new object();

        private readonly Dictionary<long, Account> mById = new Dictionary<long, Account>();
        private readonly Dictionary<string, Account> mByKey = new Dictionary<string, Account>(StringComparer.Ordinal);
        private long mLastPlayerId;
        private long mLastBattleId;

        public GameState(Catalogue catalogue, Shared.Meta.Quests.Server.Descriptions quests, ServerLog log)
        {
            Catalogue = catalogue;
            QuestData = quests;
            Log = log;
        }

        public Catalogue Catalogue { get; private set; }

        /// <summary>The auth server's address, which serves the special offers' banners.</summary>
        public string AuthUrl;

        public Shared.Meta.Quests.Server.Descriptions QuestData { get; private set; }

        public ServerLog Log { get; private set; }

        /// <summary>The statistics events the game sent (ClientServices.cs), in the order they came.</summary>
        public readonly List<StatisticsEvent> StatisticsEvents = new List<StatisticsEvent>();

        /// <summary>The chat's messages of each language room (Chat.cs), oldest first.</summary>
        public readonly Dictionary<long, List<Shared.Chat.GlobalMessage>> ChatMessages = new Dictionary<long, List<Shared.Chat.GlobalMessage>>();

        public IEnumerable<Account> Accounts
        {
            get { return mById.Values; }
        }

        /// <summary>A new guest: the next player id, a fresh account key, the starting balance. Call under Sync.</summary>
        public Account CreateAccount()
        {
            var account = new Account(++mLastPlayerId, NewKey(), new Currencies(Catalogue.StartBalance));
            foreach (var offer in Catalogue.SpecialOffers)
            {
                account.SpecialOffers.Add(new Shared.Meta.Offers.SpecialOffer
                {
                    OfferId = offer.Id,
                    ExpireDate = (int)(Shared.UnixTime.UnixTimeNow() + offer.Hours * 3600L),
                    InAppProductId = offer.InAppProductId,
                    Product = offer.Product,
                    Banner = offer.Banner != null ? AuthUrl + offer.Banner : null,
                });
            }

            mById.Add(account.PlayerId, account);
            mByKey.Add(account.AccountKey, account);
            return account;
        }

        public Account FindById(long playerId)
        {
            Account account;
            return mById.TryGetValue(playerId, out account) ? account : null;
        }

        public Account FindByKey(string accountKey)
        {
            Account account;
            return accountKey != null && mByKey.TryGetValue(accountKey, out account) ? account : null;
        }

        /// <summary>The account a social account (platform prefix, id there) is bound to, or null.</summary>
        public Account FindBySocialId(string prefix, string id)
        {
            foreach (var account in mById.Values)
            {
                string bound;
                if (account.SocialIds.TryGetValue(prefix, out bound) && bound == id)
                {
                    return account;
                }
            }

            return null;
        }

        /// <summary>Names are unique ignoring case.</summary>
        public Account FindByName(string name)
        {
            foreach (var account in mById.Values)
            {
                if (string.Equals(account.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return account;
                }
            }

            return null;
        }

        public long NextBattleId()
        {
            return ++mLastBattleId;
        }

        /// <summary>32 hex digits, as the game's callers expect of a session id.</summary>
        public static string NewKey()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }
    }
}
