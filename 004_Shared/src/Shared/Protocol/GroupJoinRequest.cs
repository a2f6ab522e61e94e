/*
 * Matchmaking join request for a group, stored as a fixed array of player id slots where 0 or a
 * negative value marks a free slot. The helper methods count, fill and clear those slots in place
 * without resizing the array. Serialize covers group, location, matchNow, leader, basket and node,
 * in that order.
 */
using Shared.Battle;
using Shared.BinarySerializer;


namespace Shared.Protocol
{
    public class GroupJoinRequest : IDataStruct
    {
        public long[] group;
        public BattleScriptType locationId;
        public bool matchNow;
        public long leaderId;
        public MatchMakerBasketType basket;
        public long node;
        /// <summary>
        /// enterTime and waitTimeExpiry are never passed to the serializer, so they are not part of
        /// the serialized form.
        /// </summary>
        public int enterTime;
        public int waitTimeExpiry;


        public GroupJoinRequest()
        {
        }


        /// <summary>
        /// Starts with three empty slots and a leader id of 0; insert can fill the slots
        /// afterwards.
        /// </summary>
        public GroupJoinRequest(BattleScriptType locationId, bool matchNow, MatchMakerBasketType basket, long node)
            : this(new[] { 0L, 0L, 0L }, locationId, matchNow, 0L, basket, node)
        {
        }


        public GroupJoinRequest(
            long[] group,
            BattleScriptType locationId,
            bool matchNow,
            long leaderId,
            MatchMakerBasketType basket,
            long node)
        {
            this.group = group;
            this.locationId = locationId;
            this.matchNow = matchNow;
            this.leaderId = leaderId;
            this.basket = basket;
            this.node = node;
        }


        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref group);
            byte tmpByte = (byte)locationId;
            dst.Add(ref tmpByte);
            locationId = (BattleScriptType)tmpByte;
            dst.Add(ref matchNow);
            dst.Add(ref leaderId);
            tmpByte = (byte)basket;
            dst.Add(ref tmpByte);
            basket = (MatchMakerBasketType)tmpByte;
            dst.Add(ref node);
            return true;
        }


        /// <summary>
        /// Counts slots holding an id above 0; e.g. {7, 0, 9} gives 2.
        /// </summary>
        public int getPlayerCount()
        {
            var count = 0;
            for (int i = 0; i < this.group.Length; i++)
            {
                if (this.group[i] > 0) count++;
            }
            return count;
        }


        /// <summary>
        /// True when no slot is free, so an empty group array counts as full.
        /// </summary>
        public bool isFull()
        {
            for (int i = 0; i < this.group.Length; i++)
            {
                if (this.group[i] <= 0) return false;
            }
            return true;
        }


        /// <summary>
        /// Clears only the first slot matching the id; an absent id changes nothing.
        /// </summary>
        public void remove(long playerId)
        {
            for (int i = 0; i < this.group.Length; i++)
            {
                if (this.group[i] == playerId)
                {
                    this.group[i] = 0;
                    break;
                }
            }
        }


        /// <summary>
        /// Puts the id in the first free slot, so inserting 4 into {7, 0, 9} gives {7, 4, 9}. When
        /// every slot is taken it does nothing, and it does not look for an existing copy of the
        /// id.
        /// </summary>
        public void insert(long playerId)
        {
            for (int i = 0; i < this.group.Length; i++)
            {
                if (this.group[i] <= 0)
                {
                    this.group[i] = playerId;
                    break;
                }
            }
        }
    }
}
