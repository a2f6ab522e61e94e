/*
 * A direction on the battle plane as an angle in radians, counter-clockwise from the x axis.
 */
using System;

namespace Geom2d
{
	public struct Rotation
	{
		public static readonly Rotation Identity = new Rotation(0f);

		public float Angle;

		public Rotation(float angle)
		{
			Angle = angle;
		}

		/// <summary>
		/// The direction the vector points in.
		/// </summary>
		public Rotation(Vector direction)
		{
			Angle = (float)Math.Atan2(direction.y, direction.x);
		}

		/// <summary>
		/// The unit vector pointing in this direction.
		/// </summary>
		public Vector Direction
		{
			get { return new Vector((float)Math.Cos(Angle), (float)Math.Sin(Angle)); }
			// Turns to point along the vector (a zero vector gives angle 0).
			set { Angle = (float)Math.Atan2(value.y, value.x); }
		}

		/// <summary>
		/// The turn that takes the direction of from to the direction of to.
		/// </summary>
		public static Rotation FromToRotation(Vector from, Vector to)
		{
			return new Rotation(to) - new Rotation(from);
		}

		public static Rotation operator +(Rotation a, Rotation b) { return new Rotation(a.Angle + b.Angle); }
		public static Rotation operator -(Rotation a, Rotation b) { return new Rotation(a.Angle - b.Angle); }

		public override string ToString() { return (Angle * C.RADIAN_TO_DEGREE) + "deg"; }
	}
}
