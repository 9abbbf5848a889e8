using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// An ordered pair of floating-point x- and y-coordinates that defines a point in a two-dimensional plane.
    /// </summary>
    [Serializable]
    public struct PointF
    {
        public static readonly PointF Empty = new PointF();

        private float _x;
        private float _y;

        public PointF(float x, float y)
        {
            _x = x;
            _y = y;
        }

        public float X { get { return _x; } set { _x = value; } }
        public float Y { get { return _y; } set { _y = value; } }

        public bool IsEmpty { get { return _x == 0f && _y == 0f; } }

        /// <summary>
        /// Returns a copy of the point moved by dx, dy.
        /// </summary>
        public static PointF Offset(PointF point, float dx, float dy)
        {
            return new PointF(point.X + dx, point.Y + dy);
        }

        /// <summary>
        /// The distance between two points along the axes: |dx| + |dy|.
        /// </summary>
        public static float CalculateManhattanDistance(PointF a, PointF b)
        {
            return System.Math.Abs(a.X - b.X) + System.Math.Abs(a.Y - b.Y);
        }

        public static bool operator ==(PointF left, PointF right)
        {
            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(PointF left, PointF right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is PointF && (PointF)obj == this;
        }

        public override int GetHashCode()
        {
            return _x.GetHashCode() ^ _y.GetHashCode();
        }

        public override string ToString()
        {
            return "{X=" + _x + ", Y=" + _y + "}";
        }
    }
}
