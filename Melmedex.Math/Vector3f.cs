/*
 * A mutable class of three floats; assignment shares one object, so the copy constructor is the
 * way to get an independent copy.
 */
namespace Melmedex.Math
{
    /// <summary>
    /// A vector of three floats.
    /// </summary>
    public class Vector3f
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3f(Vector3f other)
            : this(other.X, other.Y, other.Z)
        {
        }
    }
}
