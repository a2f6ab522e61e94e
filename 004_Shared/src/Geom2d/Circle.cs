/*
 * Models a 2D circle as a value type with point and circle overlap tests, plus an abstract base
 * exposing size, position, user data and destroy members.
 */
namespace Geom2d
{
    public struct Circle
    {
        public float x, y, r;

        public Circle(float r) : this(0f, 0f, r) { }

        public Circle(Vector pos, float r) : this(pos.x, pos.y, r) { }

        public Circle(float x, float y, float r)
        {
            this.x = x;
            this.y = y;
            this.r = r;
        }

        public static bool Equals(Circle lhs, Circle rhs)
        {
            bool result = lhs.x == rhs.x && lhs.y == rhs.y && lhs.r == rhs.r;
            return result;
        }

        public Vector Position
        {
            get { return new Vector(x, y); }
            set {
                x = value.x;
                y = value.y;
            }
        }

        /// <summary>
        /// Compares squared distance with r*r to avoid a square root, and points on the edge count:
        /// circle (0,0) with r 2 and point (1,1) give 2 &lt;= 4.
        /// </summary>
        public bool Intersect(ref Vector point)
        {
            float dx = x - point.x;
            float dy = y - point.y;

            return dx * dx + dy * dy <= r * r;
        }

        public bool Intersect(Vector point) { return Intersect(ref point); }
        public bool Intersect(Circle c) { return Intersect(ref c); }


        /// <summary>
        /// Circles overlap when the distance between centres is at most the sum of the radii, so
        /// touching counts: (0,0,1) and (3,0,2) give 9 &lt;= 9.
        /// </summary>
        public bool Intersect(ref Circle c)
        {
            float dx = x - c.x;
            float dy = y - c.y;
            float mr = r + c.r;

            return dx*dx + dy*dy <= mr*mr;
        }
    }

    public abstract class CircleObject<TData>
    {
        public abstract void Destroy();

        public abstract float Size { get; set; }
        public abstract TData UserData { get; }

        public abstract Vector Position { get; set; }
    }
}
