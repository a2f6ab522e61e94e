/*
 * Asks for info on a list of player ids.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
    public class GetPlayerInfoRequest : IDataStruct
    {
        public const int MAX_PLAYERS = 15;

        public long[] players;


        public GetPlayerInfoRequest()
        {
        }


        public GetPlayerInfoRequest(long[] players)
        {
            this.players = players;
        }


        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref players);
            return true;
        }

        /// <summary>
        /// Needs a non-null list of 1 to MAX_PLAYERS (15) ids; the ids themselves are not checked.
        /// </summary>
        public bool validate()
        {
            return players != null && players.Length > 0 && players.Length <= MAX_PLAYERS;
        }
    }
}
