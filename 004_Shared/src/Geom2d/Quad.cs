/*
 * A four-cornered shape on the battle plane, corners in order.
 */
namespace Geom2d
{
	public struct Quad
	{
		public Vector p0, p1, p2, p3;

		public Quad(Vector p0, Vector p1, Vector p2, Vector p3)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
		}
	}
}
