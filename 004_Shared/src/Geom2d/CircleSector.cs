/*
 * A sector of a circle: centre, radius, the direction of its middle and its full opening angle in
 * radians.
 */
namespace Geom2d
{
	public struct CircleSector
	{
		public Vector center;
		public float radius;
		public Rotation direction;
		public float angle;

		public CircleSector(Vector center, float radius, Rotation direction, float angle)
		{
			this.center = center;
			this.radius = radius;
			this.direction = direction;
			this.angle = angle;
		}
	}
}
