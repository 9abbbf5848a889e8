/*
 * Defines a floating-point rectangle as a mutable value type. It mirrors Rectangle's half-open
 * containment, inflate, offset and union, and adds Intersect. Here IsEmpty tests for no area
 * rather than all-zero fields, so the two types disagree about a zero-width rectangle away from
 * the origin. Equality compares the fields exactly with float ==, so a rectangle with a NaN field
 * is unequal to itself through both == and Equals.
 */
using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// The location and size of a rectangle in floating-point coordinates. Right and Bottom lie just outside it.
    /// </summary>
    [Serializable]
    public struct RectangleF
    {
        public static readonly RectangleF Empty = new RectangleF();

        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public RectangleF(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public RectangleF(PointF location, SizeF size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public float X { get { return _x; } set { _x = value; } }
        public float Y { get { return _y; } set { _y = value; } }
        public float Width { get { return _width; } set { _width = value; } }
        public float Height { get { return _height; } set { _height = value; } }

        public float Left { get { return _x; } }
        public float Top { get { return _y; } }
        public float Right { get { return _x + _width; } }
        public float Bottom { get { return _y + _height; } }

        public PointF Location
        {
            get { return new PointF(_x, _y); }
            set { _x = value.X; _y = value.Y; }
        }

        public SizeF Size
        {
            get { return new SizeF(_width, _height); }
            set { _width = value.Width; _height = value.Height; }
        }

        /// <summary>
        /// Dividing by 2f keeps the fraction: at x 0, width 5 gives a center x of 2.5, where
        /// Rectangle gives 2.
        /// </summary>
        public PointF CenterPoint { get { return new PointF(_x + _width / 2f, _y + _height / 2f); } }

        public PointF BottomRightPoint { get { return new PointF(Right, Bottom); } }

        /// <summary>
        /// True when the rectangle has no area.
        /// </summary>
        public bool IsEmpty { get { return _width <= 0f || _height <= 0f; } }

        public bool Contains(PointF pt)
        {
            // The same half-open rule applies as in Rectangle: (0,0,10,10) contains (9.99, 0) but
            // not (10, 0).
            return _x <= pt.X && pt.X < Right && _y <= pt.Y && pt.Y < Bottom;
        }

        public bool Contains(RectangleF rect)
        {
            return _x <= rect.X && rect.Right <= Right && _y <= rect.Y && rect.Bottom <= Bottom;
        }

        /// <summary>
        /// Grows the rectangle by x on the left and right and by y on the top and bottom.
        /// </summary>
        public void Inflate(float x, float y)
        {
            // Negative arguments shrink the rectangle, and can drive width or height below zero,
            // which IsEmpty then reports as empty.
            _x -= x;
            _y -= y;
            _width += 2f * x;
            _height += 2f * y;
        }

        public static RectangleF Inflate(RectangleF rect, float x, float y)
        {
            // rect is a copy, so the caller's value stays as it was.
            rect.Inflate(x, y);
            return rect;
        }

        public static RectangleF Offset(RectangleF rect, float dx, float dy)
        {
            return new RectangleF(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        /// <summary>
        /// The overlap of a and b, or Empty when they do not overlap.
        /// </summary>
        public static RectangleF Intersect(RectangleF a, RectangleF b)
        {
            // The overlap runs from the larger left and top to the smaller right and bottom of the
            // two rectangles.
            float x1 = System.Math.Max(a.X, b.X);
            float x2 = System.Math.Min(a.Right, b.Right);
            float y1 = System.Math.Max(a.Y, b.Y);
            float y2 = System.Math.Min(a.Bottom, b.Bottom);
            // Rectangles that only touch pass the >= test and give a zero-width or zero-height
            // result rather than Empty. For example, (0,0,2,2) and (2,0,2,2) give (2,0,0,2), which
            // IsEmpty still reports as empty.
            if (x2 >= x1 && y2 >= y1)
                return new RectangleF(x1, y1, x2 - x1, y2 - y1);
            // Disjoint rectangles yield Empty, which is all zero at the origin, so its location
            // says nothing about where the inputs were.
            return Empty;
        }

        public static RectangleF Union(RectangleF a, RectangleF b)
        {
            // As in Rectangle, Empty is not skipped, so a union with it stretches to include
            // (0,0).
            float x1 = System.Math.Min(a.X, b.X);
            float y1 = System.Math.Min(a.Y, b.Y);
            return new RectangleF(x1, y1, System.Math.Max(a.Right, b.Right) - x1, System.Math.Max(a.Bottom, b.Bottom) - y1);
        }

        public static bool operator ==(RectangleF left, RectangleF right)
        {
            return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(RectangleF left, RectangleF right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is RectangleF && (RectangleF)obj == this;
        }

        public override int GetHashCode()
        {
            // The four float hashes are combined by plain XOR. Rectangles that differ only by
            // swapping width and height, such as (0,0,3,4) and (0,0,4,3), therefore hash alike.
            return _x.GetHashCode() ^ _y.GetHashCode() ^ _width.GetHashCode() ^ _height.GetHashCode();
        }

        public override string ToString()
        {
            return "{X=" + _x + ",Y=" + _y + ",Width=" + _width + ",Height=" + _height + "}";
        }
    }
}
