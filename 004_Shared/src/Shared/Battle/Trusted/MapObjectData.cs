/*
 * An object placed on the map by the map data: where it stands and what it is.
 */
using Geom2d;

namespace Shared.Battle.Trusted
{
	public class MapObjectData : IMapObjectData
	{
		public MapObjectData()
		{
		}

		public MapObjectData(Vector mapPosition, MapObjectType mapObjectType)
		{
			MapPosition = mapPosition;
			MapObjectType = mapObjectType;
		}

		public Vector MapPosition { get; set; }

		public MapObjectType MapObjectType { get; set; }
	}
}
