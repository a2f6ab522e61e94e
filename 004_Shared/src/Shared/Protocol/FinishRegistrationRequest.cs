/*
 * Completes registration with a player name request and a preferable geo node, added to the stream
 * in that order.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class FinishRegistrationRequest : IDataStruct
    {
        public PlayerNameRequest playerName;
        public PreferableGeoNode node;

        public FinishRegistrationRequest()
        {}

        /// <summary>
        /// Builds both parts from a plain name and from the automatic and player-chosen node bytes.
        /// </summary>
        public FinishRegistrationRequest(string playerName, byte automaticGeoNode, byte chosenByPlayerGeoNode)
            : this(new PlayerNameRequest(playerName), new PreferableGeoNode(automaticGeoNode, chosenByPlayerGeoNode))
        {}

        public FinishRegistrationRequest(PlayerNameRequest playerName, PreferableGeoNode node)
        {
            this.playerName = playerName;
            this.node = node;
        }

        public bool validate()
        {
            // Null parts fail first, so playerName.Validate is only called when both parts are
            // set.
            return !(playerName == null || node == null) && playerName.Validate();
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref playerName);
            dst.Add(ref node);
            return true;
        }
    }
}
