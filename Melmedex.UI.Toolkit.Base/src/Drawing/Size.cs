using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// An ordered pair of integers, the width and height of a rectangle.
    /// </summary>
    [Serializable]
    public struct Size
    {
        public static readonly Size Empty = new Size();

        private int _width;
        private int _height;

        public Size(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public int Width { get { return _width; } set { _width = value; } }
        public int Height { get { return _height; } set { _height = value; } }

        public bool IsEmpty { get { return _width == 0 && _height == 0; } }

        public static Size Subtract(Size left, Size right)
        {
            return new Size(left.Width - right.Width, left.Height - right.Height);
        }

        public static Size Truncate(SizeF value)
        {
            return new Size((int)value.Width, (int)value.Height);
        }

        public static Size Ceiling(SizeF value)
        {
            return new Size((int)System.Math.Ceiling(value.Width), (int)System.Math.Ceiling(value.Height));
        }

        public static implicit operator SizeF(Size s)
        {
            return new SizeF(s.Width, s.Height);
        }

        /// <summary>
        /// Truncates both dimensions.
        /// </summary>
        public static explicit operator Size(SizeF s)
        {
            return Truncate(s);
        }

        public static bool operator ==(Size left, Size right)
        {
            return left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(Size left, Size right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Size && (Size)obj == this;
        }

        public override int GetHashCode()
        {
            return unchecked(_width ^ (_height << 16) ^ (_height >> 16));
        }

        public override string ToString()
        {
            return "{Width=" + _width + ", Height=" + _height + "}";
        }
    }
}
