/*
 * An axis-aligned rectangle: its lower-left corner (X, Y) and its size. Empty has no points, and
 * the first point a Union adds replaces it.
 */
using System;

namespace Geom2d
{
	public struct Rect
	{
		public static readonly Rect Empty = new Rect(0f, 0f, -1f, -1f);

		public float X, Y, Width, Height;

		public Rect(float x, float y, float width, float height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// The rectangle with the two points as opposite corners.
		/// </summary>
		public Rect(Vector a, Vector b)
			: this(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(a.x - b.x), Math.Abs(a.y - b.y))
		{
		}

		public bool IsEmpty { get { return Width < 0f || Height < 0f; } }
		public Vector pt00 { get { return new Vector(X, Y); } }
		public Vector Pt00 { get { return pt00; } }
		public Vector Pt11 { get { return new Vector(X + Width, Y + Height); } }

		/// <summary>
		/// The rectangle grown by dx on the left and right and by dy at the bottom and top.
		/// </summary>
		public Rect Inflate(float dx, float dy)
		{
			return new Rect(X - dx, Y - dy, Width + 2f * dx, Height + 2f * dy);
		}

		/// <summary>
		/// Grows the rectangle to hold the point.
		/// </summary>
		public void Union(Vector p)
		{
			if (IsEmpty)
			{
				this = new Rect(p, p);
				return;
			}
			this = new Rect(new Vector(Math.Min(X, p.x), Math.Min(Y, p.y)),
				new Vector(Math.Max(X + Width, p.x), Math.Max(Y + Height, p.y)));
		}

		public override string ToString() { return "[" + X + ", " + Y + ", " + Width + " x " + Height + "]"; }
	}
}
