/*
 * Asks to view one hero by its short heroId, the only serialized field.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class ViewHeroRequest : IDataStruct
    {
        public short heroId;

        public ViewHeroRequest()
        {}

	    public ViewHeroRequest(short heroId)
	    {
		    this.heroId = heroId;
	    }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref heroId);
            return true;
        }

	    /// <summary>
	    /// Only a heroId above zero passes; 0 and negative ids fail.
	    /// </summary>
	    public bool validate()
	    {
			if(heroId <= 0)
				return false;
		    return true;
	    }
    }
}
