/*
 * Implements IFontMetrics by forwarding each measurement to native font-metrics functions. Each
 * call passes the native handle of the control given at construction and the native pointer of the
 * font argument. Both arguments must be this toolkit's Qt implementations: a control that is not a
 * Control fails in the constructor, and a font that is not a Font fails in each method, both with
 * ArgumentException. Dispose does nothing, because the class only keeps a reference to the
 * control.
 */
using System;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.QT.Drawing;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
    public class FontMetrics : IFontMetrics
    {
        Control _control;

        public FontMetrics(IControl control)
        {
            _control = control as Control;
            // A null control also fails here, because the as-cast yields null.
            if (_control == null) throw new ArgumentException("Type mismatch. Incorrect Control type.");
        }

        #region IFontMetrics Members

        /// <summary>
        /// Always reports false, and any assigned value is discarded.
        /// </summary>
        public bool UseGdiOnSwf
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public float GetAscent(IFont font)
        {
            Font nativeFont = font as Font;
            if (nativeFont == null) throw new ArgumentException("Type mismatch. Incorrect Font type.");

            // InternalObject runs the font's disposed check before the pointer reaches native
            // code.
            return QTC.Drawing.FontMetrics.melviren_qt_FontMetrics_GetAscent(_control.InternalQtControl, nativeFont.InternalObject);
        }

        public float GetDescent(IFont font)
        {
            Font nativeFont = font as Font;
            if (nativeFont == null) throw new ArgumentException("Type mismatch. Incorrect Font type.");

            return QTC.Drawing.FontMetrics.melviren_qt_FontMetrics_GetDescent(_control.InternalQtControl, nativeFont.InternalObject);
        }

        public float GetLineSpacing(IFont font)
        {
            Font nativeFont = font as Font;
            if (nativeFont == null) throw new ArgumentException("Type mismatch. Incorrect Font type.");

            return QTC.Drawing.FontMetrics.melviren_qt_FontMetrics_GetLineSpacing(_control.InternalQtControl, nativeFont.InternalObject);
        }

        public SizeF MeasureString(string text, IFont font)
        {
            Font nativeFont = font as Font;
            if (nativeFont == null) throw new ArgumentException("Type mismatch. Incorrect Font type.");

            return QTC.Drawing.FontMetrics.melviren_qt_FontMetrics_MeasureString(_control.InternalQtControl, text, nativeFont.InternalObject);
        }

        public SizeF MeasureString(string text, IFont font, int width)
        {
            Font nativeFont = font as Font;
            if (nativeFont == null) throw new ArgumentException("Type mismatch. Incorrect Font type.");

            // The width is passed to the native call unchanged.
            return QTC.Drawing.FontMetrics.melviren_qt_FontMetrics_MeasureStringWithMaxWidth(_control.InternalQtControl, text, nativeFont.InternalObject, width);
        }

        public SizeF MeasureString(string text, IFont font, SizeF layoutArea)
        {
            Font nativeFont = font as Font;
            if (nativeFont == null) throw new ArgumentException("Type mismatch. Incorrect Font type.");

            // The layout size becomes a rectangle anchored at PointF.Empty, and the native side
            // measures against that rectangle.
            return QTC.Drawing.FontMetrics.melviren_qt_FontMetrics_MeasureStringWithLayoutArea(_control.InternalQtControl, text, nativeFont.InternalObject, new RectangleF(PointF.Empty, layoutArea));
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Nothing is released, because the control is not owned by this object.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
