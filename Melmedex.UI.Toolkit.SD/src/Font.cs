/*
 * Wraps a GDI+ font behind the toolkit's IFont. Each property reads from the held
 * System.Drawing.Font, and InternalObject hands that font to drawing code such as
 * Graphics.MeasureString and DrawText. The wrapper owns the font, so Dispose disposes it,
 * including a font passed into the second constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Melmedex.Utilities;
using DrawingFunctions = Melmedex.UI.Toolkit.SD.UtilityFunctions.DrawingFunctions;


namespace Melmedex.UI.Toolkit.SD
{
    public class Font : Melmedex.UI.Toolkit.Interfaces.Drawing.IFont, IDisposable
    {
        private System.Drawing.Font _font;
        private object _tag;

        public Font(string familyName, float pointSize, Melmedex.UI.Toolkit.Drawing.FontStyle style)
        {
            // The toolkit FontStyle has the GDI+ style's flag values, so it is cast straight across.
            _font = new System.Drawing.Font(familyName, pointSize, (System.Drawing.FontStyle)style);
        }

        /// <summary>
        /// Stores the given font reference as is, so a later Dispose disposes that same object.
        /// </summary>
        public Font(System.Drawing.Font font)
        {
            _font = font;
        }



        /// <summary>
        /// Caller-held value; this class never reads it.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public string FamilyName
        {
            get { return _font.FontFamily.Name; }
        }

        /// <summary>
        /// Size in points, converted by GDI+ from whatever unit the font was created in.
        /// </summary>
        public float PointSize
        {
            get { return _font.SizeInPoints; }
        }

        public bool Bold
        {
            get { return _font.Bold; }
        }

        public bool Italic
        {
            get { return _font.Italic; }
        }

        public bool Underline
        {
            get { return _font.Underline; }
        }

        public bool Strikeout
        {
            get { return _font.Strikeout; }
        }

        /// <summary>
        /// Line spacing in pixels, as reported by GDI+.
        /// </summary>
        public int Height
        {
            get { return _font.Height; }
        }

        public void Dispose()
        {
            _font.Dispose();
        }


        public System.Drawing.Font InternalObject
        {
            get { return _font; }
        }
    }
}
