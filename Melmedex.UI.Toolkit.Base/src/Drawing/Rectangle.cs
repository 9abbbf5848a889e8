/*
 * Defines an integer rectangle as a mutable value type holding x, y, width and height. Its edges,
 * center and corner are computed from these on each read. It offers half-open containment tests,
 * inflate and offset in place or on a copy, union, and conversion from RectangleF by truncation,
 * rounding or ceiling. Equality compares all four fields. Width and height are not kept
 * non-negative, so a negative size gives a Right smaller than Left.
 */
using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// The location and size of a rectangle in integer coordinates. Right and Bottom lie just outside it.
    /// </summary>
    [Serializable]
    public struct Rectangle
    {
        public static readonly Rectangle Empty = new Rectangle();

        private int _x;
        private int _y;
        private int _width;
        private int _height;

        public Rectangle(int x, int y, int width, int height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public Rectangle(Point location, Size size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public int X { get { return _x; } set { _x = value; } }
        public int Y { get { return _y; } set { _y = value; } }
        public int Width { get { return _width; } set { _width = value; } }
        public int Height { get { return _height; } set { _height = value; } }

        public int Left { get { return _x; } }
        public int Top { get { return _y; } }
        /// <summary>
        /// Right and Bottom lie one past the last covered column and row. For example, (10, 5, 20,
        /// 8) has a Right of 30 and a Bottom of 13.
        /// </summary>
        public int Right { get { return _x + _width; } }
        public int Bottom { get { return _y + _height; } }

        public Point Location
        {
            get { return new Point(_x, _y); }
            set { _x = value.X; _y = value.Y; }
        }

        public Size Size
        {
            get { return new Size(_width, _height); }
            set { _width = value.Width; _height = value.Height; }
        }

        /// <summary>
        /// Integer division takes half the size toward zero. At x 0, width 5 gives a center x of 2
        /// and width -5 gives -2.
        /// </summary>
        public Point CenterPoint { get { return new Point(_x + _width / 2, _y + _height / 2); } }

        public Point BottomRightPoint { get { return new Point(Right, Bottom); } }

        /// <summary>
        /// IsEmpty requires all four fields to be zero, so a zero-width rectangle at (3,4) is not
        /// empty here. RectangleF.IsEmpty tests for no area instead.
        /// </summary>
        public bool IsEmpty { get { return _x == 0 && _y == 0 && _width == 0 && _height == 0; } }

        public bool Contains(Point pt)
        {
            // The left and top edges are inside and the right and bottom are outside: (0,0,10,10)
            // contains (9,9) but not (10,0).
            return _x <= pt.X && pt.X < Right && _y <= pt.Y && pt.Y < Bottom;
        }

        public bool Contains(Rectangle rect)
        {
            // A rectangle contains itself, and a zero-size rectangle lying on the right or bottom
            // edge also counts as contained.
            return _x <= rect.X && rect.Right <= Right && _y <= rect.Y && rect.Bottom <= Bottom;
        }

        /// <summary>
        /// Grows the rectangle by width on the left and right and by height on the top and bottom.
        /// </summary>
        public void Inflate(int width, int height)
        {
            // Each side moves out by the argument, so the size grows by twice it: (10,10,20,20)
            // inflated by 2,3 becomes (8,7,24,26). Negative arguments shrink the rectangle.
            _x -= width;
            _y -= height;
            _width += 2 * width;
            _height += 2 * height;
        }

        public static Rectangle Inflate(Rectangle rect, int x, int y)
        {
            // rect is a copy, so the caller's rectangle stays unchanged and only the inflated copy
            // is returned.
            rect.Inflate(x, y);
            return rect;
        }

        public static Rectangle Offset(Rectangle rect, int dx, int dy)
        {
            return new Rectangle(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        public static Rectangle Union(Rectangle a, Rectangle b)
        {
            // The union spans the gap between rectangles that do not touch. An Empty argument
            // still pulls the result to the origin: (5,5,2,2) with Empty gives (0,0,7,7).
            int x1 = System.Math.Min(a.X, b.X);
            int y1 = System.Math.Min(a.Y, b.Y);
            return new Rectangle(x1, y1, System.Math.Max(a.Right, b.Right) - x1, System.Math.Max(a.Bottom, b.Bottom) - y1);
        }

        public static Rectangle Truncate(RectangleF value)
        {
            return new Rectangle((int)value.X, (int)value.Y, (int)value.Width, (int)value.Height);
        }

        public static Rectangle Round(RectangleF value)
        {
            // Math.Round sends halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
            // Each field is rounded on its own, so the new Right can differ from the rounded float
            // Right.
            return new Rectangle((int)System.Math.Round(value.X), (int)System.Math.Round(value.Y),
                                 (int)System.Math.Round(value.Width), (int)System.Math.Round(value.Height));
        }

        public static Rectangle Ceiling(RectangleF value)
        {
            return new Rectangle((int)System.Math.Ceiling(value.X), (int)System.Math.Ceiling(value.Y),
                                 (int)System.Math.Ceiling(value.Width), (int)System.Math.Ceiling(value.Height));
        }

        public static implicit operator RectangleF(Rectangle r)
        {
            return new RectangleF(r.X, r.Y, r.Width, r.Height);
        }

        public static bool operator ==(Rectangle left, Rectangle right)
        {
            return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(Rectangle left, Rectangle right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && (Rectangle)obj == this;
        }

        public override int GetHashCode()
        {
            // Each field is shifted by a different amount before the XOR, so rectangles that only
            // swap fields, such as width and height, usually hash differently.
            return unchecked(_x ^ ((_y << 13) | (_y >> 19)) ^ ((_width << 26) | (_width >> 6)) ^ ((_height << 7) | (_height >> 25)));
        }

        public override string ToString()
        {
            return "{X=" + _x + ",Y=" + _y + ",Width=" + _width + ",Height=" + _height + "}";
        }
    }
}
