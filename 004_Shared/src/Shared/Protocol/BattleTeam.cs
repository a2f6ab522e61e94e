/*
 * A team record passed between nodes: a team id, an array of Player entries and a friend group
 * leader id, serialized in that order. The nested Player class is the per-member record of an id
 * and a group flag.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class BattleTeam : IDataStruct
		{
				public byte teamId;
				public Player[] players;
				public long friendGroupLeaderId;


				public BattleTeam()
				{ }


				public BattleTeam(byte teamId, Player[] players, long friendGroupLeaderId)
				{
						this.teamId = teamId;
						this.players = players;
						this.friendGroupLeaderId = friendGroupLeaderId;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref teamId);
						dst.Add(ref players);
						dst.Add(ref friendGroupLeaderId);
						return true;
				}


				/// <summary>
				/// Counts members that are non-null and have an id above 0, so empty slots are
				/// skipped; e.g. players {id 5, null, id 0} gives 1. players itself must not be
				/// null.
				/// </summary>
				public int getPlayerCount()
				{
						var count = 0;
						for (var i = 0; i < this.players.Length; i++)
						{
								if (this.players[i] != null && this.players[i].id > 0)
										count++;
						}
						return count;
				}

				public class Player : IDataStruct
				{
						public long id;
						public bool inGroup;


						public Player()
						{ }


						public Player(long id, bool inGroup)
						{
								this.id = id;
								this.inGroup = inGroup;
						}


						public bool Serialize(IBinarySerializer dst)
						{
								dst.Add(ref id);
								dst.Add(ref inGroup);
								return true;
						}


						/// <summary>
						/// Prints the id with a trailing g when inGroup is set, so id 42 in a group
						/// gives 42g.
						/// </summary>
						public override string ToString()
						{
								return string.Format("{0}{1}", id, (inGroup ? "g" : string.Empty));
						}
				}
		}
}
