using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// A 3x3 affine transform held as its six variable elements m11, m12, m21, m22, dx, dy (row vectors,
    /// x' = x*m11 + y*m21 + dx). Scale, Translate and RotateAt act before the existing transform.
    /// </summary>
    public class Matrix
    {
        private float _m11, _m12, _m21, _m22, _dx, _dy;

        /// <summary>
        /// The identity transform.
        /// </summary>
        public Matrix()
            : this(1f, 0f, 0f, 1f, 0f, 0f)
        {
        }

        public Matrix(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            _m11 = m11;
            _m12 = m12;
            _m21 = m21;
            _m22 = m22;
            _dx = dx;
            _dy = dy;
        }

        /// <summary>
        /// A copy of m11, m12, m21, m22, dx, dy.
        /// </summary>
        public float[] Elements
        {
            get { return new float[] { _m11, _m12, _m21, _m22, _dx, _dy }; }
        }

        public float OffsetX { get { return _dx; } }
        public float OffsetY { get { return _dy; } }

        public Matrix Clone()
        {
            return new Matrix(_m11, _m12, _m21, _m22, _dx, _dy);
        }

        public void Translate(float offsetX, float offsetY)
        {
            _dx += offsetX * _m11 + offsetY * _m21;
            _dy += offsetX * _m12 + offsetY * _m22;
        }

        public void Scale(float scaleX, float scaleY)
        {
            _m11 *= scaleX;
            _m12 *= scaleX;
            _m21 *= scaleY;
            _m22 *= scaleY;
        }

        /// <summary>
        /// Rotates by angle degrees (clockwise on screen) about point.
        /// </summary>
        public void RotateAt(float angle, PointF point)
        {
            double rad = angle * System.Math.PI / 180.0;
            float cos = (float)System.Math.Cos(rad);
            float sin = (float)System.Math.Sin(rad);
            Translate(point.X, point.Y);
            float m11 = cos * _m11 + sin * _m21;
            float m12 = cos * _m12 + sin * _m22;
            float m21 = -sin * _m11 + cos * _m21;
            float m22 = -sin * _m12 + cos * _m22;
            _m11 = m11;
            _m12 = m12;
            _m21 = m21;
            _m22 = m22;
            Translate(-point.X, -point.Y);
        }

        /// <summary>
        /// Returns the inverse of matrix; matrix itself is left as it is.
        /// </summary>
        public static Matrix Invert(Matrix matrix)
        {
            float det = matrix._m11 * matrix._m22 - matrix._m12 * matrix._m21;
            float m11 = matrix._m22 / det;
            float m12 = -matrix._m12 / det;
            float m21 = -matrix._m21 / det;
            float m22 = matrix._m11 / det;
            return new Matrix(m11, m12, m21, m22,
                              -(matrix._dx * m11 + matrix._dy * m21),
                              -(matrix._dx * m12 + matrix._dy * m22));
        }
    }
}
