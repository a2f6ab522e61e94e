/*
 * Reports online status for a list of players as an array of Entry records.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class OnlineStatusResponse : IDataStruct
		{
				public Entry[] players;


				public OnlineStatusResponse()
				{ }


				public OnlineStatusResponse(Entry[] players)
				{
						this.players = players;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref players);
						return true;
				}

				/// <summary>
				/// Each entry writes the player id and then the status narrowed to one byte and
				/// cast back after Add, so a byte set by the serializer lands in onlineStatus.
				/// </summary>
				public class Entry : IDataStruct
				{
						public long playerId;
						public FriendOnlineStatus onlineStatus;


						public Entry()
						{ }


						public Entry(long playerId, FriendOnlineStatus onlineStatus)
						{
								this.playerId = playerId;
								this.onlineStatus = onlineStatus;
						}


						public bool Serialize(IBinarySerializer dst)
						{
								dst.Add(ref playerId);
								byte val = (byte)onlineStatus;
								dst.Add(ref val);
								onlineStatus = (FriendOnlineStatus)val;
								return true;
						}
				}
		}
}
