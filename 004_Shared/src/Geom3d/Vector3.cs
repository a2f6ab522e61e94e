/*
 * A 3D vector of floats: x and z span the battle plane, y is the height.
 */
namespace Geom3d
{
	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}
}
