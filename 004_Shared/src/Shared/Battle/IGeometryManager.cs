using System.Collections.Generic;
using System.Linq;
using Geom2d;

namespace Shared.Battle {
	public interface IGeometryManager {
		float MaxUnitSize { get; }

		float Distance(ID<IEntity> u1, ID<IEntity> u2);
		float Distance(Geom2d.Vector position, ID<IEntity> unit);
		float Distance(Geom2d.Vector position, IEntity entity);

		float Distance2(Geom2d.Vector position, ID<IEntity> unit);
		float Distance2(Geom2d.Vector position, IEntity entity);

		//Distance from [sizedUnit] edge to [u1]
		float DistanceToUnitBody(ID<IEntity> u1, ID<IEntity> sizedUnit);
		//Distance from [sizedUnit] edge to [position]
		float DistanceToUnitBody(Geom2d.Vector position, IUnit sizedUnit);
		//Distance from [sizedUnit] edge to [u1]
		float DistanceToUnitBody(IUnit u1, IUnit sizedUnit);

		System.Collections.Generic.IEnumerable<IUnit> SelectUnitsInRegion(Circle region);
	}
}
