using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD;
using drawing = Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.SWF.Drawing
{
    /// <summary>
    /// SWF implementation of <see cref="Melmedex.UI.Toolkit.Interfaces.Drawing.IFontMetrics"/>
    /// </summary>
    public class FontMetrics : IFontMetrics
    {
        /// <summary>
        /// Created from the control in the constructor and kept for the life of this object;
        /// released in Dispose.
        /// </summary>
        Graphics _graphics;

        /// <summary>
        /// Constructs a FontMetrics object from an IControl interface in SWF
        /// </summary>
        public FontMetrics(IControl control)
        {
            Control iControl = control as Control;
            if (iControl == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
            }

            // Requires the SWF Control implementation; any other IControl throws
            // ArgumentException.
            _graphics = iControl.CreateGraphics() as Graphics;
        }

        bool _useGdiOnSwf;

        /// <summary>
        /// Represents a flag to decide when to use GDI rather than GDI+ when running MeasureString in SWF adapters.
        /// </summary>
        public bool UseGdiOnSwf
        {
            get 
            {
                return _useGdiOnSwf;
            }
            set 
            {
                _useGdiOnSwf = value;
            }
        }

        /// <summary>
        /// Gets the font ascent
        /// </summary>
        public float GetAscent(IFont font)
        {
            Font iFont = font as Font;
            if (iFont == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
            }
            // Scales design units to the font size: ascent × size ÷ em height. For example, 1854 ×
            // (12 ÷ 2048) ≈ 10.86.
            return iFont.InternalObject.FontFamily.GetCellAscent(iFont.InternalObject.Style) *
                (iFont.InternalObject.Size / iFont.InternalObject.FontFamily.GetEmHeight(iFont.InternalObject.Style));
        }

        /// <summary>
        /// Gets the font descent
        /// </summary>
        public float GetDescent(IFont font)
        {
            Font iFont = font as Font;
            if (iFont == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
            }
            // Same design-unit scaling as GetAscent, applied to the cell descent.
            return iFont.InternalObject.FontFamily.GetCellDescent(iFont.InternalObject.Style) *
                (iFont.InternalObject.Size / iFont.InternalObject.FontFamily.GetEmHeight(iFont.InternalObject.Style));
        }

        /// <summary>
        /// Gets the font line spacing
        /// </summary>
        public float GetLineSpacing(IFont font)
        {
            Font iFont = font as Font;
            if (iFont == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
            }
            // Same scaling applied to the family line spacing.
            return iFont.InternalObject.FontFamily.GetLineSpacing(iFont.InternalObject.Style) *
                (iFont.InternalObject.Size / iFont.InternalObject.FontFamily.GetEmHeight(iFont.InternalObject.Style));
        }

        /// <summary>
        /// Gets the area of the rectangle needed to draw the text
        /// </summary>
        /// <param name="text">The text to measure</param>
        /// <param name="font">The font the text will be drawn with</param>
        /// <returns>Area of the rectangle needed to draw the text</returns>
        public drawing.SizeF MeasureString(string text, IFont font)
        {
            // GDI measuring through TextRenderer can return a different size from GDI+
            // Graphics.MeasureString for the same text.
            if (_useGdiOnSwf)
            {
                return TextRenderer.MeasureTextWithStaticTextRenderer(_graphics, font, text);
            }
            return _graphics.MeasureString(text, font);
        }

        /// <summary>
        /// Gets the area of the rectangle needed to draw the text when the max width is defined
        /// </summary>
        /// <param name="text">The text to measure</param>
        /// <param name="font">The font the text will be drawn with</param>
        /// <param name="width">The max width for wrapping the text</param>
        /// <returns>Area of the rectangle needed to draw the text</returns>
        public drawing.SizeF MeasureString(string text, IFont font, int width)
        {        
            if (_useGdiOnSwf)
            {
                return TextRenderer.MeasureTextWithStaticTextRenderer(_graphics, font, text, width);
            }
            return _graphics.MeasureString(text, font, width);
        }

        /// <summary>
        /// Gets the area of the rectangle needed to draw the text when the max width and height are defined
        /// </summary>
        /// <param name="text">The text to measure</param>
        /// <param name="font">The font the text will be drawn with</param>
        /// <param name="layoutArea">The max width and height for wrapping the text</param>
        /// <returns>Area of the rectangle needed to draw the text</returns>
        public drawing.SizeF MeasureString(string text, IFont font, drawing.SizeF layoutArea)
        {
            // This overload always uses GDI+ and ignores UseGdiOnSwf.
            return _graphics.MeasureString(text, font, layoutArea);

        }

        /// <summary>
        /// Releases all resources used during the use of the FontMetrics object
        /// </summary>
        public void Dispose()
        {
            _graphics.Dispose();
        }
    }
}
