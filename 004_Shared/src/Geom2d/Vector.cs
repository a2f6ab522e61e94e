/*
 * A 2D vector of floats, for points and directions on the battle plane.
 */
using System;

namespace Geom2d
{
	public struct Vector : IEquatable<Vector>
	{
		public static readonly Vector Zero = new Vector(0f, 0f);
		/// <summary>The unit vector along the x axis.</summary>
		public static readonly Vector Abscissa = new Vector(1f, 0f);

		public float x, y;

		public Vector(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>The vector turned counter-clockwise by the angle (radians).</summary>
		public Vector RotateRadians(float angle)
		{
			float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
			return new Vector(x * cos - y * sin, x * sin + y * cos);
		}

		public float Magnitude() { return (float)Math.Sqrt(x * x + y * y); }

		public float Magnitude2() { return x * x + y * y; }

		/// <summary>
		/// True when the vector is shorter than C.EPS.
		/// </summary>
		public bool NearZero() { return Magnitude2() < C.EPS * C.EPS; }

		/// <summary>
		/// The vector scaled to length 1; the zero vector stays zero.
		/// </summary>
		public Vector Normalized()
		{
			float m = Magnitude();
			return m > C.EPS ? new Vector(x / m, y / m) : Zero;
		}

		public static float Dot(Vector a, Vector b)
		{
			return a.x * b.x + a.y * b.y;
		}

		public static float Distance(Vector a, Vector b)
		{
			return (a - b).Magnitude();
		}

		public static Vector Lerp(Vector a, Vector b, float t)
		{
			return new Vector(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector operator +(Vector a, Vector b) { return new Vector(a.x + b.x, a.y + b.y); }
		public static Vector operator -(Vector a, Vector b) { return new Vector(a.x - b.x, a.y - b.y); }
		public static Vector operator -(Vector a) { return new Vector(-a.x, -a.y); }
		public static Vector operator *(Vector a, float k) { return new Vector(a.x * k, a.y * k); }
		public static Vector operator *(float k, Vector a) { return new Vector(a.x * k, a.y * k); }
		public static Vector operator /(Vector a, float k) { return new Vector(a.x / k, a.y / k); }
		public static bool operator ==(Vector a, Vector b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector a, Vector b) { return !(a == b); }

		public bool Equals(Vector other) { return this == other; }
		public override bool Equals(object obj) { return obj is Vector && this == (Vector)obj; }
		public override int GetHashCode() { return x.GetHashCode() * 397 ^ y.GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}
}
