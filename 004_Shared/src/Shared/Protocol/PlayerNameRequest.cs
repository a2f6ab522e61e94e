/*
 * Carries a requested player name, serialized as one string.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PlayerNameRequest : IDataStruct
    {
        public string playerName;
        
        public PlayerNameRequest()
        {
        }

        public PlayerNameRequest(string playerName)
        {
            this.playerName = playerName;
        }

        public bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref playerName);

            return true;
        }

        public bool Validate()
        {
            // Accepts only non-empty names that equal their trimmed form under CompareTo, so "  "
            // and " abc" fail while "abc" passes.
            return !string.IsNullOrEmpty(playerName) &&
                   playerName.CompareTo(playerName.Trim()) == 0 &&
                   playerName.Length > 0;
        }
    }
}
