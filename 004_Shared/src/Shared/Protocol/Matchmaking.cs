/*
 * Matchmaking message structures that are encoded through IBinarySerializer. Each Serialize passes
 * its fields by ref to dst.Add in a fixed order, and that order is the encoded layout, so
 * reordering fields or changing their types changes the format. MatchMakerApplication nests Player
 * entries, a PlayerGeoNodes ping list and the owner's StatisticData, and each is encoded through
 * its own Serialize. A static rating formula and a request check sit beside the data.
 */
using Shared.BinarySerializer;
using Shared.Utils;
using System;

namespace Shared.Protocol
{
    /// <summary>
    /// Score range of a team; the constructor takes min first, but Serialize writes maxScore before
    /// minScore.
    /// </summary>
    public class TeamInfoMatchingStat : IDataStruct
    {
        public double maxScore;
        public double minScore;

        public TeamInfoMatchingStat() { }
        public TeamInfoMatchingStat(double min, double max)
        {
            maxScore = max;
            minScore = min;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref maxScore);
            dst.Add(ref minScore);
            return true;
        }

        public override string ToString()
        {
            // Prints min then max with three decimals, so min 1.5 and max 2 give "1.500:2.000".
            return string.Format("{0:0.000}:{1:0.000}", minScore, maxScore);
        }
    }

    public class MatchMakerApplication : IDataStruct
    {
        /// <summary>
        /// One applicant; the two-argument constructor leaves Name null and the counters at zero.
        /// </summary>
        public class Player : IDataStruct
        {
            public long id;
            public double rating;
            public string Name;
            public int Level;
            public int BattlesCount;
            public int SessionOrderId;
            public Player()
            {
            }
            public Player(long id, double rating) { this.id = id; this.rating = rating; }
            /// <summary>
            /// The order of these calls is the layout: id, rating, Name, Level, BattlesCount,
            /// SessionOrderId.
            /// </summary>
            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref id);
                dst.Add(ref rating);
                dst.Add(ref Name);
                dst.Add(ref Level);
                dst.Add(ref BattlesCount);
                dst.Add(ref SessionOrderId);
                return true;
            }
        }

        public class StatisticData : IDataStruct
        {
            public long playerId;
            public string name;
            public int sessionOrderId;
            public StatisticData()
            {
            }
            public StatisticData(long playerId, string name, int sessionOrderId) {
                this.playerId = playerId;
                this.name = name;
                this.sessionOrderId = sessionOrderId;
            }
            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref playerId);
                dst.Add(ref name);
                dst.Add(ref sessionOrderId);
                return true;
            }
        }

        public Player[] players;
        public MatchMakerBasketType basket;
        public PlayerGeoNodes geoNodes;
        public bool matchNow;
        public StatisticData ownerStatisticData;
        /// <summary>
        /// node is never passed to dst in Serialize, so it is not part of the encoded data.
        /// </summary>
        public long node;
        public MatchMakerApplication()
        {
        }
        public MatchMakerApplication(Player[] players, MatchMakerBasketType basket, PlayerGeoNodes geoNodes, bool matchNow, StatisticData ownerStatisticData)
        {
            this.players = players;
            this.basket = basket;
            this.geoNodes = geoNodes;
            this.matchNow = matchNow;
            this.ownerStatisticData = ownerStatisticData;

        }

        /// <summary>
        /// True for two or more players; throws if players is null.
        /// </summary>
        public bool isGroup
        {
            get
            {
                return (players.Length > 1);
            }
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref players);

            // The enum goes through a byte copy, and the copy is assigned back so a value set by
            // the serializer reaches basket; the cast keeps only the low byte of larger enum
            // values.
            byte b = (byte)basket;
            dst.Add(ref b);
            basket = (MatchMakerBasketType)b;

            dst.Add(ref geoNodes);
            dst.Add(ref matchNow);
            dst.Add(ref ownerStatisticData);
            return true;
        }

        /// <summary>
        /// Averages the summed rating over count, then multiplies by inflate once per extra member:
        /// summ 3000, count 2 and inflate 1.1 give 1500 * 1.1 = 1650, while count 1 returns summ
        /// unchanged.
        /// </summary>
        public static double calcApplicationRating(double summ, int count, double inflate)
        {
            return (summ / count) * Math.Pow(inflate, count - 1);
        }
    }

    /// <summary>
    /// A player's ping to each geo node, encoded as a single array.
    /// </summary>
    public class PlayerGeoNodes : IDataStruct
    {
        public class GeoNode : IDataStruct
        {
            public byte id;
            public short ping;
            public GeoNode() { }
            public GeoNode(byte id, short ping) { this.id = id; this.ping = ping; }
            public bool Serialize(IBinarySerializer dst)
            {
                dst.Add(ref id);
                dst.Add(ref ping);
                return true;
            }
        }

        public GeoNode[] nodes;

        public PlayerGeoNodes()
        {
        }
        public PlayerGeoNodes(GeoNode[] nodes)
        {
            this.nodes = nodes;
        }
        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref nodes);
            return true;
        }

    }

    public class PurchaseRuneSetRequest : IDataStruct
    {
        public short HeroId;

        public PurchaseRuneSetRequest() { }
        public PurchaseRuneSetRequest(short heroId)
        {
            HeroId = heroId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref HeroId);
            return true;
        }

        /// <summary>
        /// Accepts only positive hero ids, so the default 0 left by the empty constructor fails.
        /// </summary>
        public bool Validate()
        {
            return HeroId > 0;
        }
    }

}
