/*
 * Request naming a tutorial mission and a hero. Validate needs a mission of 1 or above and a
 * non-negative hero id, and Serialize writes MissionId before HeroId.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class CompleteTutorialMissionRequest : IDataStruct
	{
		public byte MissionId;
        public short HeroId;
		
		public CompleteTutorialMissionRequest()
		{
		}

	    public bool Validate()
	    {
	        return MissionId >= 1 && HeroId >= 0;
	    }
		
		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref MissionId);
            dst.Add(ref HeroId);
			return true;
		}
	}
}
