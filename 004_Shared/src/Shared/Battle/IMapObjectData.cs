/*
 * Base contract for map objects: a 2D position and a MapObjectType.
 */
using Geom2d;

namespace Shared.Battle
{
	public interface IMapObjectData
	{
		Vector MapPosition { get; }
		MapObjectType MapObjectType { get; }
	}
}
