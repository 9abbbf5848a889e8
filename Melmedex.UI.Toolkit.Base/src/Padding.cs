/*
 * Holds four independent edge sizes and compares two paddings side by side. Every side is mutable.
 * All reads back a single value only when all four sides match, and writing All sets every side at
 * once.
 */
using System;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// As a value type, changing a side on a copy, such as one returned by a property, leaves the
    /// original unchanged.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public struct Padding
    {
        private int _left;
        private int _right;
        private int _top;
        private int _bottom;

        /// <summary>
        /// Never assigned, so it is the default struct with every side zero.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public static readonly Padding Empty;

        [Melmedex.Utilities.Sdk.Published]
        public Padding(int left, int right, int top, int bottom)
        {
            _left = left;
            _right = right;
            _top = top;
            _bottom = bottom;
        }

        [Melmedex.Utilities.Sdk.Published]
        public int All
        {
            get
            {
                // With sides 5,5,5,5 this returns 5; with 5,5,5,8 the sides differ and -1 is
                // returned.
                if ((Left == Right) && (Left == Top) && (Left == Bottom))
                    return Left;
                return -1; } 
            // The chained assignment writes value to Bottom, Top, Right and Left in turn through
            // their setters.
            set { Left=Right=Top=Bottom=value; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int Right
        {
            get { return _right; }
            set { _right = value; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public static bool operator ==(Padding left, Padding right)
        {
            // Every side must match pairwise for the paddings to count as equal.
            if ((left.Left == right.Left) && (left.Right == right.Right) && (left.Top == right.Top)
                && (left.Bottom == right.Bottom))
                return true;
            return false;
        }

        [Melmedex.Utilities.Sdk.Published]
        public static bool operator !=(Padding left, Padding right)
        {
            return !(left == right);
        }

        [Melmedex.Utilities.Sdk.Published]
        public override bool Equals(object obj)
        {
            // ValueType's Equals is false for any other type and compares fields for another
            // Padding, so it agrees with ==.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // XORs all four sides, so paddings equal under == share a hash; sides 1,2,3,4 give
            // 1^2^3^4 = 4.
            return _left ^ _right ^ _top ^ _bottom;
        }
    }
}
