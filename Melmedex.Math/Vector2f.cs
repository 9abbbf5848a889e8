/*
 * A mutable value type of two floats with a dot product, sum, difference and scalar multiple;
 * assignment copies both fields.
 */
namespace Melmedex.Math
{
    /// <summary>
    /// A vector of two floats.
    /// </summary>
    public struct Vector2f
    {
        public float X;
        public float Y;

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// For example, (1,2)·(3,4) = 3 + 8 = 11.
        /// </summary>
        public static float Dot(Vector2f a, Vector2f b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static Vector2f operator +(Vector2f a, Vector2f b)
        {
            return new Vector2f(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2f operator -(Vector2f a, Vector2f b)
        {
            return new Vector2f(a.X - b.X, a.Y - b.Y);
        }

        /// <summary>
        /// Only the scalar-first form exists, so 2 * v compiles and v * 2 does not.
        /// </summary>
        public static Vector2f operator *(float s, Vector2f v)
        {
            return new Vector2f(s * v.X, s * v.Y);
        }
    }
}
