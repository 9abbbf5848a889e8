/*
 * Holds a 3D motion description: translation and rotation vectors plus an angle and a period, all
 * readonly and narrowed to float at construction. It does not derive from EventArgs.
 */
using Melmedex.Math;

namespace Melmedex.UI.Toolkit
{
    public class Melviren3DMotionArgs
    {
        private readonly Vector3f _translation;
        private readonly Vector3f _rotation;
        private readonly float _angle;
        private readonly float _period;

        /// <summary>
        /// Builds new Vector3f instances from the arguments instead of storing them directly. Both
        /// constructors take period before angle.
        /// </summary>
        public Melviren3DMotionArgs(Vector3f translation, Vector3f rotation, double period, double angle)
        {
            _translation = new Vector3f(translation);
            _rotation = new Vector3f(rotation);
            _angle = (float)angle;
            _period = (float)period;
        }
        /// <summary>
        /// x, y, z form the translation and a, b, c the rotation. Each double is cast to float, so
        /// precision beyond about seven significant digits is lost: 0.1 becomes 0.100000001490116.
        /// </summary>
        public Melviren3DMotionArgs(double x, double y, double z, double a, double b, double c, double period, double angle)
        {
            _translation = new Vector3f((float)x, (float)y, (float)z);
            _rotation = new Vector3f((float)a, (float)b, (float)c);
            _angle = (float)angle;
            _period = (float)period;
        }
        public Vector3f Translation
        {
            get { return _translation; }
        }
        public Vector3f Rotation
        {
            get { return _rotation; }
        }
        public float Angle
        {
            get { return _angle; }
        }
        public float Period
        {
             get { return _period; }
        }
    }
}
