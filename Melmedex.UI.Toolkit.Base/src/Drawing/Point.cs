/*
 * Defines an integer 2D point as a mutable value type. It converts from PointF by truncation or
 * ceiling, and it widens implicitly to PointF. Equality compares both coordinates. Because it is a
 * struct, setting X or Y, or calling Offset on a copy such as one returned by a property, changes
 * only that copy.
 */
using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// An ordered pair of integer x- and y-coordinates that defines a point in a two-dimensional plane.
    /// </summary>
    [Serializable]
    public struct Point
    {
        public static readonly Point Empty = new Point();

        private int _x;
        private int _y;

        public Point(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public int X { get { return _x; } set { _x = value; } }
        public int Y { get { return _y; } set { _y = value; } }

        /// <summary>
        /// The default point is (0,0), so IsEmpty is also true for a point placed at the origin on
        /// purpose.
        /// </summary>
        public bool IsEmpty { get { return _x == 0 && _y == 0; } }

        public void Offset(int dx, int dy)
        {
            _x += dx;
            _y += dy;
        }

        /// <summary>
        /// Returns a copy of the point moved by dx, dy.
        /// </summary>
        public static Point Offset(Point point, int dx, int dy)
        {
            return new Point(point.X + dx, point.Y + dy);
        }

        public static Point Truncate(PointF value)
        {
            // The int cast drops the fraction toward zero, so (2.7, -2.7) becomes (2, -2), whereas
            // Ceiling gives (3, -2).
            return new Point((int)value.X, (int)value.Y);
        }

        public static Point Ceiling(PointF value)
        {
            return new Point((int)System.Math.Ceiling(value.X), (int)System.Math.Ceiling(value.Y));
        }

        public PointF ToPointF()
        {
            return new PointF(_x, _y);
        }

        public static implicit operator PointF(Point p)
        {
            return new PointF(p.X, p.Y);
        }

        public static bool operator ==(Point left, Point right)
        {
            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(Point left, Point right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Point && (Point)obj == this;
        }

        public override int GetHashCode()
        {
            // Y is shifted both ways before the XOR, so (1,2) and (2,1) hash differently: 1 ^ (2
            // << 16) versus 2 ^ (1 << 16).
            return unchecked(_x ^ (_y << 16) ^ (_y >> 16));
        }

        public override string ToString()
        {
            return "{X=" + _x + ",Y=" + _y + "}";
        }
    }
}
