using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;
using Melmedex.UI.Toolkit.SWF;

using WFTS = System.Windows.Forms;

using DGS = Melmedex.UI.Toolkit.SD;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// The melmedex text renderer class.
    /// </summary>
    public class TextRenderer : Melmedex.UI.Toolkit.Interfaces.ITextRenderer
    {
        #region Static Fields

        /// <summary>
        /// Static instance of this class.
        /// </summary>
        private static TextRenderer _staticInstance;

        #endregion Static Fields

        #region Graphics Dll structures, enums and constants

        /// <summary>
        /// Structure used to store transformations from Gdi32.
        /// </summary>
        private struct XFORM
        {
            public XFORM(float eM11, float eM12, float eM21, float eM22, float eDx, float eDy)
            {
                this.eM11 = eM11;
                this.eM12 = eM12;
                this.eM21 = eM21;
                this.eM22 = eM22;
                this.eDx = eDx;
                this.eDy = eDy;
            }

            private float eM11;
            private float eM12;
            private float eM21;
            private float eM22;
            private float eDx;
            private float eDy;
        }

        /// <summary>
        /// Windows.Forms compatibility graphics mode
        /// </summary>
        private const int GM_COMPATIBLE = 1;

        /// <summary>
        /// Advanced graphics mode
        /// </summary>
        private const int GM_ADVANCED = 2;

        /// <summary>
        /// Resets the world space to page space matrix
        /// </summary>
        private const uint MWT_IDENTITY = 1;

        private const uint MWT_LEFTMULTIPLY = 2;

        private const uint MWT_RIGHTMULTIPLY = 3;

        /// <summary>
        /// Sets the graphics mode.
        /// </summary>
        /// <param name="hdc">Handle to the device context.</param>
        /// <param name="mode">Mode.</param>
        /// <returns>Returns true if successful.</returns>
        [DllImport("gdi32.dll")]
        private static extern Boolean SetGraphicsMode(
            IntPtr hdc,
            int mode);

        /// <summary>
        /// Sets the given transform as the world transform.
        /// </summary>
        /// <param name="hdc">Device context.</param>
        /// <param name="lpXform">Transformation.</param>
        /// <returns>Returns true if successful.</returns>
        [DllImport("gdi32.dll")]
        private static extern Boolean SetWorldTransform(
            IntPtr hdc,
            [In] ref XFORM lpXform);

        /// <summary>
        /// Gets the current world transformation.
        /// </summary>
        /// <param name="hdc">Device context.</param>
        /// <param name="lpXform">Transformation.</param>
        /// <returns>Returns true if successful.</returns>
        [DllImport("gdi32.dll")]
        private static extern Boolean GetWorldTransform(
            IntPtr hdc,
            out XFORM lpXform);

        /// <summary>
        /// Modifies the world transformations.
        /// </summary>
        /// <param name="hdc">Device context.</param>
        /// <param name="lpXform">Transformation.</param>
        /// <param name="mode">Mode.</param>
        /// <returns>Returns true if successful.</returns>
        [DllImport("gdi32.dll")]
        static extern Boolean ModifyWorldTransform(
            IntPtr hdc,
            [In] ref XFORM lpXform,
            uint mode);

        #endregion Graphics Dll structures, enums and constants

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextRenderer()
        {
        }
        #endregion Constructor

        #region Static Functions

        /// <summary>
        /// The shared instance is created lazily on first use; this check has no locking.
        /// </summary>
        private static void CheckForStaticInstance()
        {
            if (_staticInstance == null)
            {
                _staticInstance = new TextRenderer();
            }
        }

        /// <summary>
        /// Returns the dimensions of the text
        /// </summary>
        /// <param name="graphics">The graphics object.</param>
        /// <param name="font">The font object.</param>
        /// <param name="text">The text.</param>
        /// <returns>The dimensions of the text.</returns>
        public static SizeF MeasureTextWithStaticTextRenderer(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics graphics,
            Interfaces.Drawing.IFont font, string text)
        {
            CheckForStaticInstance();
            return _staticInstance.MeasureText(graphics, font, text);
        }

        /// <summary>
        /// Returns the dimensions of the text in the context of the graphics and font
        /// to fit in the width specified.
        /// </summary>
        /// <param name="graphics">The graphics object.</param>
        /// <param name="font">The font object.</param>
        /// <param name="text">The text.</param>
        /// <param name="width">The width.</param>
        /// <returns>The dimensions of the text.</returns>
        public static SizeF MeasureTextWithStaticTextRenderer(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics graphics,
            Interfaces.Drawing.IFont font, string text, int width)
        {
            CheckForStaticInstance();
            return _staticInstance.MeasureText(graphics, font, text, width);
        }

        #endregion Static Functions

        #region ITextRenderer Members
        /// <summary>
        /// Returns the dimensions of the text
        /// </summary>
        /// <param name="graphics">The graphics object.</param>
        /// <param name="font">The font object.</param>
        /// <param name="text">The text.</param>
        /// <returns>The dimensions of the text.</returns>
        public SizeF MeasureText(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics graphics,
            IFont font, string text)
        {
            // Doubling every ampersand makes it count as a plain character in the measurement
            // instead of a mnemonic marker that would take no width.
            text = text.Replace("&", "&&");
            // The graphics is expected to be this toolkit's Graphics type, since the cast throws
            // for any other implementation.
            DGS.Graphics dgsGraphics = (DGS.Graphics)graphics;
            SizeF ret;
            // & in the text is treated differently by this class (by adding
            // another & ascii we tell that a & is to be displayed rather
            // than treated as a mnemonic indicator).
            if (dgsGraphics.TransformHasScaleOrSkew() == true)
            {
                // The Windows Forms text renderer draws through the device context and ignores the
                // Graphics transform, so a scale or skew is copied onto the device context for the
                // call and removed afterwards.
                SetTransform(dgsGraphics);
                ret = DrawingFunctions.ConvertSDSizeF(
                    WFTS.TextRenderer.MeasureText(
                    dgsGraphics.InternalObject,
                    text, ((Melmedex.UI.Toolkit.SD.Font)font).InternalObject));
                ResetTransform(dgsGraphics);
            }
            else
            {
                ret = DrawingFunctions.ConvertSDSizeF(
                    WFTS.TextRenderer.MeasureText(
                    dgsGraphics.InternalObject,
                    text, ((Melmedex.UI.Toolkit.SD.Font)font).InternalObject));
            }
            return ret;
        }

        /// <summary>
        /// Returns the dimensions of the text in the context of the graphics and font
        /// to fit in the width specified.
        /// </summary>
        /// <param name="graphics">The graphics object.</param>
        /// <param name="font">The font object.</param>
        /// <param name="text">The text.</param>
        /// <param name="width">The width.</param>
        /// <returns>The dimensions of the text.</returns>
        public SizeF MeasureText(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics graphics,
            IFont font, string text, int width)
        {
            // Doubling every ampersand makes it count as a plain character in the measurement
            // instead of a mnemonic marker.
            text = text.Replace("&", "&&");
            // & in the text is treated differently by this class (by adding
            // another & ascii we tell that a & is to be displayed rather
            // than treated as a mnemonic indicator).
            DGS.Graphics dgsGraphics = (DGS.Graphics)graphics;
            SizeF ret;
            if (dgsGraphics.TransformHasScaleOrSkew() == true)
            {
                SetTransform(dgsGraphics);
                // The proposed size fixes the width for word wrapping; the zero height leaves the
                // height to be measured.
                ret = DrawingFunctions.ConvertSDSizeF(
                    WFTS.TextRenderer.MeasureText(
                    dgsGraphics.InternalObject,
                    text, ((Melmedex.UI.Toolkit.SD.Font)font).InternalObject, new System.Drawing.Size(width, 0),
                    WFTS.TextFormatFlags.WordBreak));
                ResetTransform(dgsGraphics);
            }
            else
            {
                ret = DrawingFunctions.ConvertSDSizeF(
                    WFTS.TextRenderer.MeasureText(
                    dgsGraphics.InternalObject,
                    text, ((Melmedex.UI.Toolkit.SD.Font)font).InternalObject, new System.Drawing.Size(width, 0),
                    WFTS.TextFormatFlags.WordBreak));
            }

            return ret;
        }

        /// <summary>
        /// Draws the text onto the graphics with the attributes specified.
        /// </summary>
        /// <param name="graphics">The graphics object.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="font">The font.</param>
        /// <param name="rect">Rectangle in which text should be drawn within the bounds.</param>
        /// <param name="format">The string format.</param>
        /// <param name="text">The text to draw.</param>
        /// <param name="showMnemonic">Whether to show make the mnemonic visible.</param>
        public void DrawText(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics graphics,
            IPen pen, IFont font, RectangleF rect,
            IStringFormat format, string text, bool showMnemonic)
        {
            // & in the text is treated differently by this class (by adding
            // another & ascii we tell that a & is to be displayed rather
            // than treated as a mnemonic indicator).
            if (showMnemonic == false)
            {
                // With showMnemonic set, ampersands are left single so they mark the underlined
                // access key.
                text = text.Replace("&", "&&");
            }
            // Unlike measuring, drawing always applies the transform, even when there is no scale
            // or skew.
            SetTransform((DGS.Graphics)graphics);
            WFTS.TextRenderer.DrawText(((DGS.Graphics)graphics).InternalObject,
                text, ((Melmedex.UI.Toolkit.SD.Font)font).InternalObject,
                DrawingFunctions.ConvertMelvirenRectangle(Melmedex.UI.Toolkit.Drawing.Rectangle.Truncate(rect)),
                DrawingFunctions.ConvertMelvirenColor(pen.Color),
                this.ConvertStringFormatIntoTextFormatFlags((DGS.StringFormat)format));
            // The device context is returned to identity after drawing, so later drawing through
            // it is not transformed.
            ResetTransform((DGS.Graphics)graphics);
        }

        #endregion ITextRenderer Members

        #region Privates Members

        /// <summary>
        /// Converts the string format into a text format flags instance.
        /// </summary>
        /// <param name="stringFormat">The string format.</param>
        /// <returns>The text format flags.</returns>
        private WFTS.TextFormatFlags ConvertStringFormatIntoTextFormatFlags(DGS.StringFormat stringFormat)
        {
            // Clipping set on the Graphics is kept, so text drawn past the clip region stays
            // hidden.
            WFTS.TextFormatFlags retVal = WFTS.TextFormatFlags.PreserveGraphicsClipping;
            switch (stringFormat.HorizontalAlignment)
            {
                case StringAlignment.Near:
                    // Default adds no bits, so near alignment keeps left and top placement.
                    retVal |= WFTS.TextFormatFlags.Default;
                    break;
                case StringAlignment.Center:
                    retVal |= WFTS.TextFormatFlags.HorizontalCenter;
                    break;
                case StringAlignment.Far:
                    retVal |= WFTS.TextFormatFlags.Right;
                    break;
            }
            switch (stringFormat.VerticalAlignment)
            {
                case StringAlignment.Near:
                    retVal |= WFTS.TextFormatFlags.Default;
                    break;
                case StringAlignment.Center:
                    retVal |= WFTS.TextFormatFlags.VerticalCenter;
                    break;
                case StringAlignment.Far:
                    retVal |= WFTS.TextFormatFlags.Bottom;
                    break;
            }
            // Without the wrap mode set, text stays on one line however narrow the rectangle is.
            if (stringFormat.WrapMode == WordWrap.Word)
            {
                // Break lines at word boundaries.
                retVal |= WFTS.TextFormatFlags.WordBreak;
            }
            return retVal;
        }

        /// <summary>
        /// Sets the transformation
        /// </summary>
        /// <param name="graphics">Graphics object</param>
        private void SetTransform(DGS.Graphics graphics)
        {
            float[] elements = graphics.Transform.Elements;
            // Elements has the matrix as {m11, m12, m21, m22, mdx, mdy}.
            // XP XForm wants {eM11, eM12, eM21, eM22, eDx, eDy}
            XFORM xform = new XFORM(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
            IntPtr hdc = graphics.InternalObject.GetHdc();
            // Windows only accepts a world transform on a device context in advanced graphics
            // mode, so the mode is set first.
            SetGraphicsMode(hdc, GM_ADVANCED);
            SetWorldTransform(hdc, ref xform);
            // The handle is released before the Windows Forms text renderer takes the device
            // context again.
            graphics.InternalObject.ReleaseHdc();
        }

        /// <summary>
        /// Resets the transformation
        /// </summary>
        /// <param name="graphics">Graphics object</param>
        private void ResetTransform(DGS.Graphics graphics)
        {
            IntPtr hdc = graphics.InternalObject.GetHdc();
            // The matrix values are ignored with MWT_IDENTITY, so an all-zero matrix is enough.
            XFORM xform = new XFORM(0, 0, 0, 0, 0, 0);
            ModifyWorldTransform(hdc, ref xform, MWT_IDENTITY);
            graphics.InternalObject.ReleaseHdc();
        }

        #endregion Private Members
    }
}
