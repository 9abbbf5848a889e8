using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// An ordered pair of floating-point numbers, the width and height of a rectangle.
    /// </summary>
    [Serializable]
    public struct SizeF
    {
        public static readonly SizeF Empty = new SizeF();

        private float _width;
        private float _height;

        public SizeF(float width, float height)
        {
            _width = width;
            _height = height;
        }

        public float Width { get { return _width; } set { _width = value; } }
        public float Height { get { return _height; } set { _height = value; } }

        public bool IsEmpty { get { return _width == 0f && _height == 0f; } }

        public static SizeF Add(SizeF left, SizeF right)
        {
            return new SizeF(left.Width + right.Width, left.Height + right.Height);
        }

        public static bool operator ==(SizeF left, SizeF right)
        {
            return left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(SizeF left, SizeF right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is SizeF && (SizeF)obj == this;
        }

        public override int GetHashCode()
        {
            return _width.GetHashCode() ^ _height.GetHashCode();
        }

        public override string ToString()
        {
            return "{Width=" + _width + ", Height=" + _height + "}";
        }
    }
}
