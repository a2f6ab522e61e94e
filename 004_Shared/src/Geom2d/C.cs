/*
 * Shared float constants: an equality tolerance, its square (1e-10) for squared-length checks, and
 * degree/radian conversion factors.
 */
namespace Geom2d
{
	public static class C
	{
		public const float EPS = 0.00001f;
		public const float EPS2 = C.EPS * C.EPS;
		public const float DEGREE_TO_RADIAN = 0.017453289f;
		public const float RADIAN_TO_DEGREE = 57.29579f;
	}
}
