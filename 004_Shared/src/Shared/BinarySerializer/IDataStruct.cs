/*
 * Types that pass their own fields through an IBinarySerializer and report success as a bool.
 */
using Geom2d;
using Geom3d;

namespace Shared.BinarySerializer {
	public interface IDataStruct {
		bool Serialize(IBinarySerializer dst);
	}
}
