using System;
using System.Collections.Generic;
using Melmedex.Mathematics;
using Iface = Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.Drawing
{
	/// <summary>
	/// Encapsulates a Graphic Font
	/// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public sealed class Font
    {
        private Iface.Drawing.IFont _font;

        /// <summary>
        /// Creates a Font with the Specified Family name and PointSize
        /// </summary>
        /// <param name="familyName">Font Familly Name</param>
        /// <param name="pointSize">Font Size</param>
        [Melmedex.Utilities.Sdk.Published]
        public Font(string familyName, float pointSize)
        {
            // The Tag on the back-end font points back to this wrapper, tying the two together.
            _font = UIFactory.newFont(familyName, pointSize, FontStyle.Normal);
            _font.Tag = this;
        }

        /// <summary>
        /// Creates a Font with the specified Family name,Pointsize and style
        /// </summary>
        /// <param name="familyName">Font famill name</param>
        /// <param name="pointSize">Font size</param>
        /// <param name="fontStyle">Font style</param>
        [Melmedex.Utilities.Sdk.Published]
        public Font(string familyName, float pointSize, FontStyle fontStyle)
        {
            // Same creation as the two-argument constructor, but with the given style instead of
            // Regular.
            _font = UIFactory.newFont(familyName, pointSize, fontStyle);
            _font.Tag = this;
        }

        /// <summary>
        /// Creates a Font based on the prototype font and specified style
        /// </summary>
        /// <param name="prototype"> Font</param>
        /// <param name="fontStyle">Font style</param>
        [Melmedex.Utilities.Sdk.Published]
        public Font(Font prototype, FontStyle fontStyle)
            : this(prototype.FamilyName, prototype.PointSize, fontStyle)
        {
        }

        /// <summary>
        /// Wraps a back-end font that already exists and sets its Tag to this wrapper.
        /// </summary>
        internal Font(Iface.Drawing.IFont font)
        {
            _font = font;
            _font.Tag = this;
        }

        /// <summary>
        /// Gets the family name of the value.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public string FamilyName { get { return _font.FamilyName; } }

        /// <summary>
        /// Gets the point size of the font
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public float PointSize { get { return _font.PointSize; } }
     
        /// <summary>
        /// Gets whether glyphs are bold
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool Bold { get { return _font.Bold; } }

        /// <summary>
        /// Gets whether glyphs are tilted in italics
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool Italic { get { return _font.Italic; } }

        /// <summary>
        /// Gets whether glyphs have a straight line under the baseline.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool Underline { get { return _font.Underline; } }
        
        /// <summary>
        /// Gets whether glyphs have a horizontal line through them
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool Strikeout { get { return _font.Strikeout; } }

        /// <summary>
        /// Gets the height of the font.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int Height { get { return _font.Height; } }

        /// <summary>
        /// Gets the style of the font
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public FontStyle Style
        {
            get
            {
                // The style is rebuilt from the four flags each time it is read, starting from
                // Regular and adding each set flag.
                FontStyle style = FontStyle.Normal;

                if (Bold)
                    style |= FontStyle.Bold;

                if (Italic)
                    style |= FontStyle.Italic;

                if (Underline)
                    style |= FontStyle.Underline;

                if (Strikeout)
                    style |= FontStyle.Strikeout;

                // Example: a bold, underlined font gives Bold | Underline. With no flags set it
                // stays Regular.
                return style;
            }
        }

        /// <summary>
        /// Releases unmanaged resources
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public void Dispose()
        {
            // Disposing releases the back-end font. A Font built from a prototype has its own
            // back-end font and is not affected.
            _font.Dispose();
        }

        internal Iface.Drawing.IFont InternalObject
        {
            get { return _font; }
        }
    }

	/// <summary>
	/// Provides basic properties related to a font
	/// </summary>
	public class FontMetrics : IDisposable
	{
		private Iface.Drawing.IFontMetrics _fontMetrics;

		/// <summary>
		/// Creates an instance of FontMetrics
		/// </summary>
		/// <param name="control"></param>
		public FontMetrics(Control control)
		{
			// The metrics object is created for the given control, so its measurements are made
			// against that control.
			_fontMetrics = UIFactory.newFontMetrics(control);
		}

		/// <summary>
        /// Use GDI to measure strings on Swf
        /// </summary>
        public bool UseGdiOnSwf
        {
            get { return _fontMetrics.UseGdiOnSwf; }
            // This only changes how strings are measured, and only when the back end is Windows
            // Forms.
            set { _fontMetrics.UseGdiOnSwf = value; }
        }

		/// <summary>
		/// Gets the small character height of this font.
		/// </summary>
		/// <param name="font">The font for which to retrieve the average font height.</param>
		/// <returns>The average height of this font.</returns>
		public float GetAscent(Font font)
		{
            return _fontMetrics.GetAscent(font.InternalObject);
		}

		/// <summary>
		/// Gets the descent metric for this font.
		/// </summary>
		/// <param name="font">The font for which to retrieve the descent metric.</param>
		/// <returns>The value of the descent metric.</returns>
		public float GetDescent(Font font)
		{
            return _fontMetrics.GetDescent(font.InternalObject);
		}

		/// <summary>
        /// Gets the line spacing, in the current unit of a specified object, of this font.
		/// </summary>
		/// <param name="font">The font for which to retrieve the line spacing.</param>
		/// <returns>The line spacing, in pixels, of this font.</returns>
		public float GetLineSpacing(Font font)
		{
            return _fontMetrics.GetLineSpacing(font.InternalObject);
		}

		/// <summary>
		/// Measures the specified string when drawn with the specified Font.
		/// </summary>
		/// <param name="text">String to measure.</param>
		/// <param name="font">Font that defines the text format of the string.</param>
		/// <returns>This method returns a SizeF structure that represents the size of the string, in pixels, 
		/// while drawn with the font parameter.</returns>
		public SizeF MeasureString(string text, Font font)
		{
			return _fontMetrics.MeasureString(text, font.InternalObject);
		}

		/// <summary>
		/// Measures the specified string when drawn with the specified Font.
		/// </summary>
		/// <param name="text">String to measure.</param>
		/// <param name="font">Font that defines the text format of the string.</param>
		/// <param name="width">Maximum width of the string.</param>
		/// <returns>This method returns a SizeF structure that represents the size of the string, in pixels, 
		/// while drawn with the font parameter.</returns>
		public SizeF MeasureString(string text, Font font, int width)
		{
			return _fontMetrics.MeasureString(text, font.InternalObject, width);
		}

		/// <summary>
		/// Measures the specified string when drawn with the specified Font.
		/// </summary>
		/// <param name="text">String to measure.</param>
		/// <param name="font">Font that defines the text format of the string.</param>
		/// <param name="layoutArea">Size, in pixels, of the layout rectangle in which to draw.</param>
		/// <returns>This method returns a SizeF structure that represents the size of the string, in pixels, 
		/// while drawn with the font parameter.</returns>
		public SizeF MeasureString(string text, Font font, SizeF layoutArea)
		{
            return _fontMetrics.MeasureString(text, font.InternalObject, layoutArea);
		}

		/// <summary>
		/// Gets a string which fits inside the given width. If the string is shortened, an ellipsis is added.
		/// </summary>
		/// <param name="text">Normal, full text</param>
		/// <param name="constrainingWidth"></param>
		/// <returns>Shortened text with ellipsis</returns>
		public string GetStringWithEllipsis(string text, Font font, float constrainingWidth)
		{
            // Text that already fits within the width comes back unchanged, with no ellipsis, so
            // short strings never gain "...".
            if (MeasureString(text, font).Width <= constrainingWidth)
                return text;

            // The ellipsis width is taken off the budget first so the kept prefix plus "..." stays
            // near the constraining width.
            float widthOfElliptic = MeasureString("...", font).Width;
            // If the width is smaller than the ellipsis itself, this budget goes negative, the
            // first character already reaches it, and the result is just "...". Example:
            // constrainingWidth 10 and an ellipsis 12 wide give a budget of -2.
            float widthOfEllipticText = constrainingWidth - widthOfElliptic;
            int max = text.Length;

            string nowText = "";

            // Characters are added one at a time and the whole prefix is measured again each time.
            // Measuring the prefix as a whole keeps kerning and glyph spacing in the result, at
            // the cost of one measurement per character.
            for (int i = 0; i < max; i++)
            {
                nowText += text[i].ToString();
                // The check uses >=, so a prefix that exactly fills the budget also counts as too
                // wide.
                if (MeasureString(nowText, font).Width >= widthOfEllipticText)
                {
                    // Remove(i) drops the character just added, the one that reached the budget,
                    // so only the prefix that stayed under it is kept. Example: a budget of 40
                    // with prefix widths 12, 25, 38, 44 keeps three characters.
                    nowText = nowText.Remove(i);
                    break;
                }
            }

            // The ellipsis is always added here, because the earlier check already showed the full
            // text does not fit.
            return nowText + "...";
		}

		/// <summary>
		/// Releases unmanaged resources
		/// </summary>
		public void Dispose()
		{
			_fontMetrics.Dispose();
		}
	}

	/// <summary>
	/// Provides functionality to draw lines, curves and figures on Graphics
	/// </summary>
	public class Graphics : IDisposable
	{
		private Iface.Drawing.IGraphics _graphics;
		/// <summary>
		/// This is shared by all Graphics wrappers and never disposed here. Individual instances
		/// use _graphics, not this one.
		/// </summary>
		private static Iface.Drawing.IGraphics _staticInstance;

		/// <summary>
		/// The back-end object passed in is wrapped as-is, and Dispose on this wrapper disposes it.
		/// </summary>
		internal Graphics(Iface.Drawing.IGraphics graphics)
		{
			_graphics = graphics;
		}

		/// <summary>
        /// Creates a Graphics object from the specified Image.
		/// </summary>
        /// <param name="image">Image from which to create the new Graphics object.</param>
        /// <returns>The Graphics object this method creates.</returns>
        public static Graphics FromImage(Image image)
		{
            // The shared factory instance must exist before any surface can be built from an
            // image.
            CheckForStaticInstance();
			// Each call returns a new wrapper around a new back-end surface; the caller owns it
			// and should dispose it.
			return new Graphics(_staticInstance.FromImage(image.InternalImage));
		}

		/// <summary>
		/// Creates a Graphics object for the desktop.
		/// </summary>
		/// <returns></returns>
		private static Graphics FromDesktop()
		{
            // Same lazy creation of the shared factory as in FromImage.
            CheckForStaticInstance();
			return new Graphics(_staticInstance.FromDesktop());
		}

        /// <summary>
        /// Gets or sets the world transformation for the graphics.
        /// </summary>
        public Matrix Transform
        {
            get { return _graphics.Transform; }
            set { _graphics.Transform = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether antialiasing (smoothing) is applied to the graphics.
        /// </summary>
        public bool Antialiasing
        {
            get { return _graphics.Antialiasing; }
            set { _graphics.Antialiasing = value; }
        }

        /// <summary>
        /// Sets the combine mode to the Union combine mode on the rectangle.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        public void SetClip(Rectangle rect)
        {
            // With no mode given, the rectangle is combined into the current clip as a union, so
            // the clip can grow rather than be replaced.
            SetClip(rect, CombineMode.Union);
        }

        /// <summary>
        /// Sets the clip region of this Graphics to the rectangle that is obtained from the specified Rectangle structure.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        /// <param name="combineMode">Member of the CombineMode enumeration that specifies how the new region is combined with the current region.</param>
        public void SetClip(Rectangle rect, CombineMode combineMode)
        {
            _graphics.SetClip(rect, combineMode);
        }

        /// <summary>
        /// Sets the combine mode to the Union combine mode on the rectangle.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        public void SetClip(RectangleF rect)
        {
            // The union default matches the integer Rectangle overload.
            SetClip(rect, CombineMode.Union);
        }

        /// <summary>
        /// Sets the clip region of this Graphics to the rectangle that is obtained from the specified Rectangle structure.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        /// <param name="combineMode">Member of the CombineMode enumeration that specifies how the new region is combined with the current region.</param>
        public void SetClip(RectangleF rect, CombineMode combineMode)
        {
            _graphics.SetClip(rect, combineMode);
        }

        /// <summary>
        /// Sets the combine mode to the Union combine mode on the rectangle.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        public void SetClip(GraphicsPath path)
        {
            // The path overload also defaults to union, like the rectangle overloads.
            SetClip(path, CombineMode.Union);
        }

        /// <summary>
        /// Sets the clip region of this Graphics to the rectangle that is obtained from the specified Rectangle structure.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        /// <param name="combineMode">Member of the CombineMode enumeration that specifies how the new region is combined with the current region.</param>
        public void SetClip(GraphicsPath path, CombineMode combineMode)
        {
            _graphics.SetClip(path.InternalObject, combineMode);
        }

        /// <summary>
        /// Sets the combine mode to the Union combine mode on the rectangle.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        public void SetClip(Region region)
        {
            // The region overload also defaults to union, like the other SetClip overloads.
            SetClip(region, CombineMode.Union);
        }

        /// <summary>
        /// Sets the clip region of this Graphics to the rectangle that is obtained from the specified Rectangle structure.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the new clip region.</param>
        /// <param name="combineMode">Member of the CombineMode enumeration that specifies how the new region is combined with the current region.</param>
        public void SetClip(Region region, CombineMode combineMode)
        {
            _graphics.SetClip(region.InternalObject, combineMode);
        }

        /// <summary>
        /// Resets the clip region to infinity.
        /// </summary>
        public void ResetClip()
        {
            // Use this to drop any clip built up by earlier SetClip calls.
            _graphics.ResetClip();
        }

        /// <summary>
        /// Measures the specified string when drawn with the specified Font using a non-specific Graphics instance
        /// This should be used only when there is no valid instance of Graphics
        /// </summary>
        /// <param name="text">String to measure</param>
        /// <param name="font">Font that defines the text format of the string</param>
        /// <returns>Size of the string in pixels</returns>
        public static SizeF MeasureStringWithNonspecificGraphics(string text, Font font)
        {
            // A 1x1 image is enough here, because the surface is used only to measure and nothing
            // is drawn on it.
            Image image = new Image(1, 1);
            // The Graphics is built from the image, so the image has to stay alive until the
            // Graphics is done with it.
            Graphics gr = Graphics.FromImage(image);
            SizeF sizeF = gr.MeasureString(text, font);
            // The Graphics is disposed before the image it was created from, the reverse of the
            // creation order.
            gr.Dispose();
            image.Dispose();

            // The size is copied out before return, so it stays valid after both objects are
            // disposed.
            return sizeF;
        }

        /// <summary>
        /// Measures the specified string when drawn with the specified Font.
        /// </summary>
        /// <param name="text">String to measure</param>
        /// <param name="font">Font that defines the text format of the string</param>
        /// <returns>Size of the string in pixels</returns>
        public SizeF MeasureString(string text, Font font)
		{
            return _graphics.MeasureString(text, font.InternalObject);
		}

		/// <summary>
		/// Measures the specified string when drawn with the specified Font and Layout rectangle.
		/// </summary>
		/// <param name="text">String to measure</param>
		/// <param name="font">Font that defines the text format of the string</param>
		/// <param name="layoutArea">Size of layout area in pixels</param>
		/// <returns>Size of the string in pixels</returns>
        public SizeF MeasureString(string text, Font font, SizeF layoutArea)
		{
            return _graphics.MeasureString(text, font.InternalObject, layoutArea);
		}

		/// <summary>
		/// Gets a string which fits inside the given width. If the string is shortened, an ellipsis is added.
		/// </summary>
		/// <param name="text">Text without ellipsis</param>
		/// <param name="constrainingWidth">width in pixels</param>
		/// <returns>Text with ellipsis (if required)</returns>
        public string GetStringWithEllipsis(string text, Font font, float constrainingWidth)
		{
			// Same rule as in FontMetrics: text that already fits is returned unchanged, with no
			// ellipsis.
			if (MeasureString(text, font).Width <= constrainingWidth)
				return text;

            // The ellipsis width comes out of the budget first. If constrainingWidth is below that
            // width, the budget is negative and the result is "...".
            float widthOfElliptic = MeasureString("...", font).Width;
            float widthOfEllipticText = constrainingWidth - widthOfElliptic;
            int max = text.Length;

            string nowText = "";

            // Each pass adds one character and measures the whole prefix with this Graphics. The
            // cost therefore grows with text length, one measurement per character.
            for (int i = 0; i < max; i++)
            {
                nowText += text[i].ToString();
                if (MeasureString(nowText, font).Width >= widthOfEllipticText)
                {
                    // Remove(i) takes off the character that reached the budget, leaving the
                    // longest prefix that stayed under it. Example: a budget of 30 with prefix
                    // widths 9, 20, 31 keeps two characters.
                    nowText = nowText.Remove(i);
                    break;
                }
            }

            // This is reached only when the full text was too wide, so the result always ends in
            // "...".
            return nowText + "...";
		}

        /// <summary>
        /// Draws a Bezier spline defined by four Point structures.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the curve.</param>
        /// <param name="pt1">Point structure that represents the starting point of the curve.</param>
        /// <param name="pt2">Point structure that represents the first control point for the curve.</param>
        /// <param name="pt3">Point structure that represents the second control point for the curve.</param>
        /// <param name="pt4">Point structure that represents the ending point of the curve.</param>
		public void DrawBezier(Pen pen, Point pt1, Point pt2, Point pt3, Point pt4)
        {
            _graphics.DrawBezier(pen.InternalPen, pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// Draws a Bezier spline defined by four Point structures.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the curve.</param>
        /// <param name="pt1">Point structure that represents the starting point of the curve.</param>
        /// <param name="pt2">Point structure that represents the first control point for the curve.</param>
        /// <param name="pt3">Point structure that represents the second control point for the curve.</param>
        /// <param name="pt4">Point structure that represents the ending point of the curve.</param>
        public void DrawBezier(Pen pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
            _graphics.DrawBezier(pen.InternalPen, pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// Draws the specified Image at the specified location.
        /// </summary>
        /// <param name="image">Image to draw.</param>
        /// <param name="pt">Point structure that represents the upper-left corner of the drawn image.</param>
        public void DrawImage(Image image, Point pt)
        {
            _graphics.DrawImage(image.InternalImage, pt);
        }

        /// <summary>
        /// Draws the specified Image at the specified location and with the specified shape and size.
        /// </summary>
        /// <param name="image">Image to draw.</param>
        /// <param name="rect">Rectangle structure that specifies the location and size of the drawn image.</param>
        public void DrawImage(Image image, Rectangle rect)
        {
            _graphics.DrawImage(image.InternalImage, rect);
        }

        /// <summary>
        /// Draws the image at the specified location and with the specified size.
        /// </summary>
        /// <param name="image">The Image to draw.</param>
        /// <param name="rect">The RectangleF structure that specifies the location and size of the drawn image.</param>
        public void DrawImage(Image image, RectangleF rect)
        {
            // RectangleF goes to the float back-end call, so fractional positions and sizes are
            // passed on.
            _graphics.DrawImageF(image.InternalImage, rect);
        }

        /// <summary>
        /// Draws the image at the specified location and with the specified size in grayscale.
        /// </summary>
        /// <param name="image">The Image to draw.</param>
        /// <param name="rect">The RectangleF structure that specifies the location and size of the drawn image.</param>
        public void DrawImageInGrayScale(Image image, RectangleF rect)
        {
            // The grayscale variant takes only a RectangleF.
            _graphics.DrawImageFInGrayScale(image.InternalImage, rect);
        }

        /// <summary>
        /// Draws a line connecting two points specified by the coordinate pairs.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the line.</param>
        /// <param name="x1">The x-coordinate of the starting point of the line.</param>
        /// <param name="y1">The y-coordinate of the starting point of the line.</param>
        /// <param name="x2">The x-coordinate of the endinging point of the line.</param>
        /// <param name="y2">The y-coordinate of the endinging point of the line.</param>
        public void DrawLine(Pen pen, Point point1, Point point2)
        {
            // The point is split into coordinates for the integer back-end call.
            _graphics.DrawLine(pen.InternalPen, point1.X, point1.Y, point2.X, point2.Y);
        }

        /// <summary>
        /// Draws a line connecting the two points specified by the coordinate pairs.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the line.</param>
        /// <param name="pt1X">The x-coordinate of the first point.</param>
        /// <param name="pt1Y">The y-coordinate of the second point.</param>
        /// <param name="pt2X">The x-coordinate of the first point.</param>
        /// <param name="pt2Y">The y-coordinate of the second point.</param>
        public void DrawLine(Pen pen, int pt1X, int pt1Y, int pt2X, int pt2Y)
        {
            _graphics.DrawLine(pen.InternalPen, pt1X, pt1Y, pt2X, pt2Y);
        }

        /// <summary>
        /// Draws a line connecting two points specified by the coordinate pairs.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the line.</param>
        /// <param name="x1">The x-coordinate of the first point.</param>
        /// <param name="y1">The y-coordinate of the second point.</param>
        /// <param name="x2">The x-coordinate of the first point.</param>
        /// <param name="y2">The y-coordinate of the second point.</param>
        public void DrawLine(Pen pen, PointF point1, PointF point2)
        {
            // PointF values go to the float line call, so fractional coordinates are kept.
            _graphics.DrawLineF(pen.InternalPen, point1.X, point1.Y, point2.X, point2.Y);
        }

        /// <summary>
        /// Draws a line connecting the two points specified by the coordinate pairs.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the line.</param>
        /// <param name="pt1X">The x-coordinate of the first point.</param>
        /// <param name="pt1Y">The y-coordinate of the second point.</param>
        /// <param name="pt2X">The x-coordinate of the first point.</param>
        /// <param name="pt2Y">The y-coordinate of the second point.</param>
        public void DrawLine(Pen pen, float pt1X, float pt1Y, float pt2X, float pt2Y)
        {
            _graphics.DrawLineF(pen.InternalPen, pt1X, pt1Y, pt2X, pt2Y);
        }

        /// <summary>
        /// Draws a rectangle specified by a coordinate pair, a width, and a height.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="rect">Rectangle structure that represents the rectangle to draw.</param>
        public void DrawRectangle(Pen pen, Rectangle rect)
        {
            _graphics.DrawRectangle(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Draws a rectangle specified by a coordinate pair, a width, and a height.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="width">The width of the rectangle to draw.</param>
        /// <param name="height">The height of the rectangle to draw.</param>
        public void DrawRectangle(Pen pen, int x, int y, int width, int height)
        {
            _graphics.DrawRectangle(pen.InternalPen, x, y, width, height);
        }

        /// <summary>
        /// Draws a rectangle specified by a coordinate pair, a width, and a height.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="rect">A RectangleF structure that represents the rectangle to draw.</param>
        public void DrawRectangle(Pen pen, RectangleF rect)
        {
            _graphics.DrawRectangleF(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Draws a rectangle specified by a coordinate pair, a width, and a height.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to draw.</param>
        /// <param name="width">The width of the rectangle to draw.</param>
        /// <param name="height">The height of the rectangle to draw.</param>
        public void DrawRectangle(Pen pen, float x, float y, float width, float height)
        {
            _graphics.DrawRectangleF(pen.InternalPen, x, y, width, height);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by a Rectangle structure.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="rect">Rectangle structure that represents the rectangle to draw.</param>
        public void DrawRoundedRectangle(Pen pen, Rectangle rect)
        {
            // Overloads without a radius use a fixed corner radius of 15.
            _graphics.DrawRoundedRectangle(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height, 15);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by its x-axis, y-axis, width and height coordinates.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="width">The width of the rect to draw.</param>
        /// <param name="height">The height of the rect to draw.</param>
        public void DrawRoundedRectangle(Pen pen, int x, int y, int width, int height)
        {
            _graphics.DrawRoundedRectangle(pen.InternalPen, x, y, width, height, 15);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by a Rectangle structure.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="rect">Rectangle structure that represents the rectangle to draw.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void DrawRoundedRectangle(Pen pen, Rectangle rect, int cornerRadius)
        {
            _graphics.DrawRoundedRectangle(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height, cornerRadius);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by its x-axis, y-axis, width and height coordinates.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="width">The width of the rect to draw.</param>
        /// <param name="height">The height of the rect to draw.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void DrawRoundedRectangle(Pen pen, int x, int y, int width, int height, int cornerRadius)
        {
            _graphics.DrawRoundedRectangle(pen.InternalPen, x, y, width, height, cornerRadius);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by a Rectangle structure.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="rect">RectangleF structure that represents the rectangle to draw.</param>
        public void DrawRoundedRectangle(Pen pen, RectangleF rect)
        {
            // The float overloads without a radius use the same default of 15, as 15f.
            _graphics.DrawRoundedRectangleF(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height, 15f);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by its x-axis, y-axis, width and height coordinates.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="width">The width of the rect to draw.</param>
        /// <param name="height">The height of the rect to draw.</param>
        public void DrawRoundedRectangle(Pen pen, float x, float y, float width, float height)
        {
            _graphics.DrawRoundedRectangleF(pen.InternalPen, x, y, width, height, 15f);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by a Rectangle structure.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="rect">Rectangle structure that represents the rectangle to draw.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void DrawRoundedRectangle(Pen pen, RectangleF rect, float cornerRadius)
        {
            _graphics.DrawRoundedRectangleF(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height, cornerRadius);
        }

        /// <summary>
        /// Draws a rounded Rectangle specified by its x-axis, y-axis, width and height coordinates.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rect to draw.</param>
        /// <param name="width">The width of the rect to draw.</param>
        /// <param name="height">The height of the rect to draw.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void DrawRoundedRectangle(Pen pen, float x, float y, float width, float height, float cornerRadius)
        {
            _graphics.DrawRoundedRectangleF(pen.InternalPen, x, y, width, height, cornerRadius);
        }

        /// <summary>
        /// Draws an ellipse defined by a bounding Rectangle structure
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the ellipse.</param>
        /// <param name="rect">Rectangle structure that represents the bounding rectangle that defines the ellipse.</param>
        public void DrawEllipse(Pen pen, Rectangle rect)
        {
            _graphics.DrawEllipse(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Draws an ellipse bounded by the Rectangle specified by coordinate pairs.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the ellipse.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle that defines the ellipse.</param>
        /// <param name="y">The y-coordinate of the lower-right corner of the rectangle that defines the ellipse.</param>
        /// <param name="width">The width of the rectangle that defines the ellipse.</param>
        /// <param name="height">The height of the rectangle that defines the ellipse.</param>
        public void DrawEllipse(Pen pen, int x, int y, int width, int height)
        {
            _graphics.DrawEllipse(pen.InternalPen, x, y, width, height);
        }

        /// <summary>
        /// Draws an ellipse defined by a bounding RectangleF structure
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the ellipse.</param>
        /// <param name="rect">RectangleF structure that represents the bounding rectangle that defines the ellipse.</param>
        public void DrawEllipse(Pen pen, RectangleF rect)
        {
            _graphics.DrawEllipseF(pen.InternalPen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Draws an ellipse bounded by the Rectangle specified by coordinate pairs.
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the ellipse.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle that defines the ellipse.</param>
        /// <param name="y">The y-coordinate of the lower-right corner of the rectangle that defines the ellipse.</param>
        /// <param name="width">The width of the rectangle that defines the ellipse.</param>
        /// <param name="height">The height of the rectangle that defines the ellipse.</param>
        public void DrawEllipse(Pen pen, float x, float y, float width, float height)
        {
            _graphics.DrawEllipseF(pen.InternalPen, x, y, width, height);
        }

        /// <summary>
        /// Draws a polygon defined by an array of Point
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="points">Point structures that represent the vertices of the polygon.</param>
        public void DrawPolygon(Pen pen, Point[] points)
        {
            _graphics.DrawPolygon(pen.InternalPen, points);
        }

        /// <summary>
        /// Draws a polygon defined by an array of PointF
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="points">PointF structures that represent the vertices of the polygon.</param>
        public void DrawPolygon(Pen pen, PointF[] points)
        {
            _graphics.DrawPolygonF(pen.InternalPen, points);
        }

        /// <summary>
        /// Draws a path defined by an GraphicsPath
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle.</param>
        /// <param name="points">GraphicPath defining elements</param>
        public void DrawPath(Pen pen, GraphicsPath graphicsPath)
        {
            _graphics.DrawPath(pen.InternalPen, graphicsPath.InternalObject);
        }

        /// <summary>
        /// Draws the specified string at the specified location with the specified Brush and Font objects.
        /// </summary>
        /// <param name="brush">Brush that determines the color and texture of drawn text</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="x">X-coordinate of the upper-left corner of drawn text.</param>
        /// <param name="y">Y-coordinate of the upper-left corner of drawn text.</param>
        /// <param name="text">String to draw.</param>
        public void DrawText(Pen pen, Font font, float x, float y, string text)
        {
            // The coordinates are packed into a PointF and passed to the point overload, so both
            // overloads draw the same way.
            DrawText(pen, font, new PointF(x, y), text);
        }

        /// <summary>
        /// Draws the specified string at the specified location with the specified Brush and Font objects.
        /// </summary>
        /// <param name="brush">Brush that determines the color and texture of drawn text</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="x">Location of upper-left corner of text.</param>
        /// <param name="text">String to draw.</param>
        public void DrawText(Pen pen, Font font, PointF pt, string text)
        {
            // Text is drawn with a pen's colour rather than a brush, so callers pass a Pen here.
            _graphics.DrawText(pen.InternalPen, font.InternalObject, pt, text);
        }

        /// <summary>
        /// Draws the specified string at the specified location with the specified rectangle
        /// Text is drawn at center horizontally and vertically
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="rect">Rectangle structure that specifies the location of the drawn text</param>
        /// <param name="text">Text to draw</param>
        public void DrawText(Pen pen, Font font, RectangleF rect, string text)
        {
            // A temporary format centres the text both ways inside the rectangle. It is created
            // for this call only.
            StringFormat sf = new StringFormat();
            sf.HorizontalAlignment = StringAlignment.Center;
            sf.VerticalAlignment = StringAlignment.Center;
            // The format is disposed only after the draw call, because the back end reads it
            // during drawing.
            _graphics.DrawText(pen.InternalPen, font.InternalObject, rect, sf.InternalObject, text);
            sf.Dispose();
        }

        /// <summary>
        /// Draws the specified string at the specified location with the specified rectangle
        /// </summary>
        /// <param name="pen">Pen that determines the color, width, and style of the rectangle</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="rect">Rectangle structure that specifies the location of the drawn text</param>
        /// <param name="format">StringFormat that specifies format attributes, such as line spacing and alignment, that are applied to the drawn text.</param>
        /// <param name="text">Text to draw</param>
        public void DrawText(Pen pen, Font font, RectangleF rect, StringFormat format, string text)
        {
            // The caller's format is used as given and is not disposed here; the caller keeps
            // ownership.
            _graphics.DrawText(pen.InternalPen, font.InternalObject, rect, format.InternalObject, text);
        }
        /// <summary>
        /// Fills the interior of a rectangle with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">Rectangle structure that represents the rectangle to fill.</param>
        public void FillRectangle(Brush brush, Rectangle rect)
        {
            _graphics.FillRectangle(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Fills the interior of a rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="width">The width of the rectangle to fill.</param>
        /// <param name="height">The height of the rectangle to fill.</param>
        public void FillRectangle(Brush brush, int x, int y, int width, int height)
        {
            _graphics.FillRectangle(brush.InternalBrush, x, y, width, height);
        }

        /// <summary>
        /// Fills the interior of a rectangle with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">RectangleF structure that represents the rectangle to fill.</param>
        public void FillRectangle(Brush brush, RectangleF rect)
        {
            _graphics.FillRectangleF(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Fills the interior of a rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="width">The width of the rectangle to fill.</param>
        /// <param name="height">The height of the rectangle to fill.</param>
        public void FillRectangle(Brush brush, float x, float y, float width, float height)
        {
            _graphics.FillRectangleF(brush.InternalBrush, x, y, width, height);
        }

        /// <summary>
        /// Fills the interior of a rectangle with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">Rectangle structure that represents the rectangle to fill.</param>
        public void FillRoundedRectangle(Brush brush, Rectangle rect)
        {
            // Fill overloads without a radius use the same default of 15 as the draw overloads, so
            // a filled and an outlined shape line up.
            _graphics.FillRoundedRectangle(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height, 15);
        }

        /// <summary>
        /// Fills the interior of a rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="width">The width of the rectangle to fill.</param>
        /// <param name="height">The height of the rectangle to fill.</param>
        public void FillRoundedRectangle(Brush brush, int x, int y, int width, int height)
        {
            _graphics.FillRoundedRectangle(brush.InternalBrush, x, y, width, height, 15);
        }

        /// <summary>
        /// Fills the interior of a rectangle with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">Rectangle structure that represents the rectangle to fill.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void FillRoundedRectangle(Brush brush, Rectangle rect, int cornerRadius)
        {
            _graphics.FillRoundedRectangle(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height, cornerRadius);
        }

        /// <summary>
        /// Fills the interior of a rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="width">The width of the rectangle to fill.</param>
        /// <param name="height">The height of the rectangle to fill.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void FillRoundedRectangle(Brush brush, int x, int y, int width, int height, int cornerRadius)
        {
            _graphics.FillRoundedRectangle(brush.InternalBrush, x, y, width, height, cornerRadius);
        }

        /// <summary>
        /// Fills the interior of a rectangle with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">RectangleF structure that represents the rectangle to fill.</param>
        public void FillRoundedRectangle(Brush brush, RectangleF rect)
        {
            // The float fill overloads default to 15f, matching the float draw overloads.
            _graphics.FillRoundedRectangleF(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height, 15f);
        }

        /// <summary>
        /// Fills the interior of a rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="width">The width of the rectangle to fill.</param>
        /// <param name="height">The height of the rectangle to fill.</param>
        public void FillRoundedRectangle(Brush brush, float x, float y, float width, float height)
        {
            _graphics.FillRoundedRectangleF(brush.InternalBrush, x, y, width, height, 15f);
        }

        /// <summary>
        /// Fills the interior of a rectangle with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">RectangleF structure that represents the rectangle to fill.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void FillRoundedRectangle(Brush brush, RectangleF rect, float cornerRadius)
        {
            _graphics.FillRoundedRectangleF(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height, cornerRadius);
        }

        /// <summary>
        /// Fills the interior of a rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill.</param>
        /// <param name="width">The width of the rectangle to fill.</param>
        /// <param name="height">The height of the rectangle to fill.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void FillRoundedRectangle(Brush brush, float x, float y, float width, float height, float cornerRadius)
        {
            _graphics.FillRoundedRectangleF(brush.InternalBrush, x, y, width, height, cornerRadius);
        }

        /// <summary>
        /// Fills the interior of an ellipse defined by a bounding rectangle with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">Rectangle structure that represents the bounding rectangle that defines the ellipse.</param>
        public void FillEllipse(Brush brush, Rectangle rect)
        {
            _graphics.FillEllipse(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Fills the interior of an ellipse defined by a bounding rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="width">The width of the bounding rectangle that defines the ellipse.</param>
        /// <param name="height">The height of the bounding rectangle that defines the ellipse.</param>
        public void FillEllipse(Brush brush, int x, int y, int width, int height)
        {
            _graphics.FillEllipse(brush.InternalBrush, x, y, width, height);
        }

        /// <summary>
        /// Fills the interior of an ellipse defined by a bounding RectangleF structure or broader term
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="rect">RectangleF structure that represents the bounding rectangle that defines the ellipse.</param>
        public void FillEllipse(Brush brush, RectangleF rect)
        {
            _graphics.FillEllipseF(brush.InternalBrush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Fills the interior of an ellipse defined by a bounding rectangle specified by a pair of coordinates, a width, and a height with a Brush.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="width">The width of the bounding rectangle that defines the ellipse.</param>
        /// <param name="height">The height of the bounding rectangle that defines the ellipse.</param>
        public void FillEllipse(Brush brush, float x, float y, float width, float height)
        {
            _graphics.FillEllipseF(brush.InternalBrush, x, y, width, height);
        }

        /// <summary>
        /// Fills the interior of a polygon defined by an array of points specified by Point structures.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="points">Point structures that represent the vertices of the polygon to fill.</param>
        public void FillPolygon(Brush brush, Point[] points)
        {
            _graphics.FillPolygon(brush.InternalBrush, points);
        }

        /// <summary>
        /// Fills the interior of a polygon defined by an array of points specified by PointF structures.
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="points">PointF structures that represent the vertices of the polygon to fill.</param>
        public void FillPolygon(Brush brush, PointF[] points)
        {
            _graphics.FillPolygonF(brush.InternalBrush, points);
        }
        /// <summary>
        /// Fills the interior of a polygon defined by an array of points specified by a GraphicsPath
        /// </summary>
        /// <param name="brush">Brush that determines the characteristics of the fill.</param>
        /// <param name="graphicsPath">GraphicsPath containing the elements.</param>
        public void FillPath(Brush brush, GraphicsPath graphicsPath)
        {
            _graphics.FillPath(brush.InternalBrush, graphicsPath.InternalObject);
        }

        /// <summary>
        /// Releases unmanaged resources
        /// </summary>
		public void Dispose()
		{
            _graphics.Dispose();
		}

        internal Iface.Drawing.IGraphics InternalObject
        {
            get { return _graphics; }
        }

        /// <summary>
        /// The shared back-end graphics object is created on first use and then reused by FromImage
        /// and FromDesktop. It serves only as a factory for new surfaces.
        /// </summary>
        private static void CheckForStaticInstance()
        {
            if (_staticInstance == null)
                _staticInstance = UIFactory.newGraphics();
        }
	}

	/// <summary>
	/// Encapsulates a series of connected lines and curves.
	/// </summary>
    public class GraphicsPath : ICloneable, IDisposable
    {
        private Iface.Drawing.IGraphicsPath _graphicsPath;

        /// <summary>
        /// Initializes a GraphicsPath.
        /// </summary>
        public GraphicsPath()
        {
            // The new path is tagged with this wrapper, so the back-end path holds a reference
            // back to it.
            _graphicsPath = UIFactory.newGraphicsPath();
            _graphicsPath.Tag = this;
        }

        /// <summary>
        /// Used by Clone to wrap a back-end copy; the copy's Tag is set to point at the new
        /// wrapper.
        /// </summary>
        private GraphicsPath(Iface.Drawing.IGraphicsPath graphicsPath)
        {
            _graphicsPath = graphicsPath;
            _graphicsPath.Tag = this;
        }

        /// <summary>
        /// Gets an array of PointF structures that represent the points in the path.
        /// </summary>
        public PointF[] PathPoints
        {
            get { return _graphicsPath.PathPoints; }
        }

        /// <summary>
        /// Gets an array of bytes that specifies the type of each corresponding point in the PathPoints array.
        /// </summary>
        public PathPointType[] PathTypes
        {
            get { return _graphicsPath.PathTypes; }
        }

        /// <summary>
        /// Gets the number of elements in the PathPoints array.
        /// </summary>
        public int PointCount
        {
            get { return _graphicsPath.PointCount; }
        }

        /// <summary>
        /// Determines whether the specified point is contained within this GraphicsPath.
        /// </summary>
        /// <param name="pt">Point to test.</param>
        /// <returns>True if contained, false if not</returns>
        public bool Contains(PointF pt)
        {
            return _graphicsPath.Contains(pt);
        }

        /// <summary>
        /// Gets the bounding rectangle for this path.
        /// </summary>
        /// <returns></returns>
        public RectangleF GetBounds()
        {
            return _graphicsPath.GetBounds();
        }

        /// <summary>
        /// Reverses the order of points in the PathPoints array.
        /// </summary>
        public void Reverse()
        {
            _graphicsPath.Reverse();
        }

        /// <summary>
        ///  Applies the transform represented by the specified Matrix structure to this GraphicsPath.
        /// </summary>
        /// <param name="matrix">Matrix structure that represents the transform to apply to this GraphicsPath.</param>
        public void Transform(Matrix matrix)
        {
            _graphicsPath.Transform(matrix);
        }
        /// <summary>
        ///  Adds an arc to the current path.
        /// </summary>
        public void AddArc(Rectangle rect, float startAngle, float sweepAngle)
        {
            _graphicsPath.AddArc(rect, startAngle, sweepAngle);
        }

        /// <summary>
        ///  Adds an arc to the current path.
        /// </summary>
        public void AddArc(RectangleF rect, float startAngle, float sweepAngle)
        {
            _graphicsPath.AddArc(rect, startAngle, sweepAngle);
        }

        /// <summary>
        /// Adds a Bezier curve to the current path.
        /// </summary>
        /// <param name="x1">The x-coordinate of the starting point of the curve.</param>
        /// <param name="y1">The y-coordinate of the starting point of the curve.</param>
        /// <param name="x2">The x-coordinate of the first control point of the curve.</param>
        /// <param name="y2">The y-coordinate of the first control point of the curve.</param>
        /// <param name="x3">The x-coordinate of the second control point of the curve.</param>
        /// <param name="y3">The y-coordinate of the second control point of the curve.</param>
        /// <param name="x4">The x-coordinate of the ending point of the curve.</param>
        /// <param name="y4">The y-coordinate of the ending point of the curve.</param>
        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            // The integer coordinates are packed into points so that both overloads end in the
            // same back-end call.
            Point pt1 = new Point(x1, y1);
            Point pt2 = new Point(x2, y2);
            Point pt3 = new Point(x3, y3);
            Point pt4 = new Point(x4, y4);
            AddBezier(pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// Adds a Bezier curve to the current path.
        /// </summary>
        /// <param name="pt1">Point structure that represents the starting point of the curve.</param>
        /// <param name="pt2">Point structure that represents the first control point for the curve.</param>
        /// <param name="pt3">Point structure that represents the second control point for the curve.</param>
        /// <param name="pt4">Point structure that represents the ending point of the curve.</param>
        public void AddBezier(Point pt1, Point pt2, Point pt3, Point pt4)
        {
            _graphicsPath.AddBezier(pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// Adds a Bezier curve to the current path.
        /// </summary>
        /// <param name="x1">The x-coordinate of the starting point of the curve.</param>
        /// <param name="y1">The y-coordinate of the starting point of the curve.</param>
        /// <param name="x2">The x-coordinate of the first control point of the curve.</param>
        /// <param name="y2">The y-coordinate of the first control point of the curve.</param>
        /// <param name="x3">The x-coordinate of the second control point of the curve.</param>
        /// <param name="y3">The y-coordinate of the second control point of the curve.</param>
        /// <param name="x4">The x-coordinate of the ending point of the curve.</param>
        /// <param name="y4">The y-coordinate of the ending point of the curve.</param>
        public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            // The float coordinates are packed into PointF so they reach the float back-end call.
            PointF pt1 = new PointF(x1, y1);
            PointF pt2 = new PointF(x2, y2);
            PointF pt3 = new PointF(x3, y3);
            PointF pt4 = new PointF(x4, y4);
            AddBezier(pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// Adds a Bezier curve to the current path.
        /// </summary>
        /// <param name="pt1">PointF structure that represents the starting point of the curve.</param>
        /// <param name="pt2">PointF structure that represents the first control point for the curve.</param>
        /// <param name="pt3">PointF structure that represents the second control point for the curve.</param>
        /// <param name="pt4">PointF structure that represents the ending point of the curve.</param>
        public void AddBezier(PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
            _graphicsPath.AddBezier(pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// Adds an ellipse to the current path.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the bounding rectangle that defines the ellipse.</param>
        public void AddEllipse(Rectangle rect)
        {
            _graphicsPath.AddEllipse(rect);
        }

        /// <summary>
        /// Adds an ellipse to the current path.
        /// </summary>
        /// <param name="rect">RectangleF structure that represents a bounding rectangle that defines the ellipse.</param>
        public void AddEllipse(RectangleF rect)
        {
            _graphicsPath.AddEllipse(rect);
        }

        /// <summary>
        /// Adds a line segment to this path.
        /// </summary>
        /// <param name="x0">The x-coordinate of the starting point of the line.</param>
        /// <param name="y0">The x-coordinate of the ending point of the line.</param>
        /// <param name="x1">The y-coordinate of the starting point of the line.</param>
        /// <param name="y1">The y-coordinate of the ending point of the line.</param>
        public void AddLine(int x0, int y0, int x1, int y1)
        {
            // The coordinates are turned into points in the order (x0,y0) to (x1,y1).
            AddLine(new Point(x0, y0), new Point(x1, y1));
        }

        /// <summary>
        /// Adds a line segment to this path.
        /// </summary>
        /// <param name="pt1">Point structure that represents the starting point of the line.</param>
        /// <param name="pt2">Point structure that represents the ending point of the line.</param>
        public void AddLine(Point pt1, Point pt2)
        {
            _graphicsPath.AddLine(pt1, pt2);
        }

        /// <summary>
        /// Adds a line segment to this path.
        /// </summary>
        /// <param name="x0">The x-coordinate of the starting point of the line.</param>
        /// <param name="y0">The x-coordinate of the ending point of the line.</param>
        /// <param name="x1">The y-coordinate of the starting point of the line.</param>
        /// <param name="y1">The y-coordinate of the ending point of the line.</param>
        public void AddLine(float x0, float y0, float x1, float y1)
        {
            // The float coordinates are turned into PointF and passed to the PointF overload.
            AddLine(new PointF(x0, y0), new PointF(x1, y1));
        }

        /// <summary>
        /// Adds a line segment to this path.
        /// </summary>
        /// <param name="pt1">PointF structure that represents the starting point of the line.</param>
        /// <param name="pt2">PointF structure that represents the ending point of the line.</param>
        public void AddLine(PointF pt1, PointF pt2)
        {
            _graphicsPath.AddLine(pt1, pt2);
        }

        /// <summary>
        /// Adds the specified GraphicsPath object to this path.
        /// </summary>
        /// <param name="path">GraphicsPath to add.</param>
        /// <param name="connect">True if the first figure in the specified path is to be part of the preceding figure; otherwise, false.</param>
        public void AddPath(GraphicsPath path, bool connect)
        {
            // Only the back-end object of the given path is passed on; that path is not disposed.
            _graphicsPath.AddPath(path.InternalObject, connect);
        }

        /// <summary>
        /// Adds a polygon to this path.
        /// </summary>
        /// <param name="points">Array of Point structures that represent the vertices of the polygon.</param>
        public void AddPolygon(Point[] points)
        {
            _graphicsPath.AddPolygon(points);
        }

        /// <summary>
        /// Adds a polygon to this path.
        /// </summary>
        /// <param name="points">Array of PointF structures that represent the vertices of the polygon.</param>
        public void AddPolygon(PointF[] points)
        {
            _graphicsPath.AddPolygon(points);
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the rectangle to add.</param>
        public void AddRectangle(Rectangle rect)
        {
            _graphicsPath.AddRectangle(rect);
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">RectangleF structure that represents the rectangle to add.</param>
        public void AddRectangle(RectangleF rect)
        {
            _graphicsPath.AddRectangle(rect);
        }

        /// <summary>
        /// Adds a rounded rectangle to this path.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the rectangle to add.</param>
        public void AddRoundedRectangle(Rectangle rect)
        {
            // Paths use the same default radius of 15 as the drawing and filling overloads.
            _graphicsPath.AddRoundedRectangle(rect, 15);
        }
        
        /// <summary>
        /// Adds a rounded rectangle to this path.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the rectangle to add.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void AddRoundedRectangle(Rectangle rect, int cornerRadius)
        {
            _graphicsPath.AddRoundedRectangle(rect, cornerRadius);
        }

        /// <summary>
        /// Adds a rounded rectangle to this path.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the rectangle to add.</param>
        public void AddRoundedRectangle(RectangleF rect)
        {
            // The float overload defaults to 15f, matching the integer one.
            _graphicsPath.AddRoundedRectangle(rect, 15f);
        }

        /// <summary>
        /// Adds a rounded rectangle to this path.
        /// </summary>
        /// <param name="rect">Rectangle structure that represents the rectangle to add.</param>
        /// <param name="cornerRadius">Radius of rounded corners.</param>
        public void AddRoundedRectangle(RectangleF rect, float cornerRadius)
        {
            _graphicsPath.AddRoundedRectangle(rect, cornerRadius);
        }

        /// <summary>
        /// Adds the outline of a text string to this path.
        /// </summary>
        /// <param name="text">String to add.</param>
        /// <param name="font">Font that defines the text format of the string.</param>
        /// <param name="pt">Point structure that represents the upper-left corner of the drawn text.</param>
        public void AddText(string text, Font font, PointF pt)
        {
            _graphicsPath.AddText(text, font.InternalObject, pt);
        }

        /// <summary>
        /// Sets the closed state of the current figure to true. 
        /// </summary>
        public void StartFigure()
        {
            _graphicsPath.StartFigure();
        }

        /// <summary>
        /// Closes the current figure and starts a new figure. If the current figure contains a sequence of connected lines and curves, the method closes the loop by connecting a line from the endpoint to the starting point.
        /// </summary>
        public void CloseFigure()
        {
            _graphicsPath.CloseFigure();
        }

        /// <summary>
        /// Converts each curve in this path into a sequence of connected line segments.
        /// </summary>
        public void Flatten()
        {
            _graphicsPath.Flatten();
        }

        /// <summary>
        /// Creates an exact copy of this path.
        /// </summary>
        /// <returns>This method returns a new GraphicsPath that is a clone of this GraphicsPath.</returns>
        public object Clone()
        {
            // The back-end path is cloned, not shared, so changes to the copy do not affect this
            // path. The clone gets its own wrapper and must be disposed separately.
            return new GraphicsPath((Iface.Drawing.IGraphicsPath)_graphicsPath.Clone());
        }

		/// <summary>
		/// Releases unmanaged resources
		/// </summary>
		public void Dispose()
        {
            // Disposing releases the back-end path. Any clone has its own back-end object and is
            // not affected.
            _graphicsPath.Dispose();
        }

        internal Iface.Drawing.IGraphicsPath InternalObject
        {
            get { return _graphicsPath; }
        }
    }

	/// <summary>
	/// Encapsulates an icon
	/// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public sealed class Icon : IDisposable
    {
        #region ATTRIBUTE
        private Iface.Drawing.IIcon _icon;
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Creates an instance of an Icon given a path. The constructor initializes the icon based on the file
        /// defined at the specified path.
        /// </summary>
        /// <param name="filePath">Path of the file which defines the image</param>
        [Melmedex.Utilities.Sdk.Published]
        public Icon(string filePath)
        {
            // The icon is loaded from the file when it is constructed, and the back-end icon's Tag
            // points back to this wrapper.
            _icon = UIFactory.newIcon(filePath);
            _icon.Tag = this;
        }

        /// <summary>
        /// Creates an instance of Icon based on a Image
        /// </summary>
        /// <param name="image">Image from which Bitmap will be derived</param>
        [Melmedex.Utilities.Sdk.Published]
        public Icon(Image image)
        {
            // Only the back-end image is passed in. The image itself is not disposed here and
            // stays owned by the caller.
            _icon = UIFactory.newIcon(image.InternalImage);
            _icon.Tag = this;
        }

        internal Icon(Iface.Drawing.IIcon icon)
        {
            _icon = icon;
            _icon.Tag = this;
        }

        /// <summary>
        /// Releases un-managed resources
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public void Dispose()
        {
            _icon.Dispose();
        }
        #endregion

        #region INTERNAL METHODS
        internal Iface.Drawing.IIcon InternalObject
        {
            get { return _icon; }
        }
        #endregion
    }

	/// <summary>
	/// Encapsulates information about the fonts installed on the system
	/// </summary>
    public sealed class InstalledFontCollection
    {
        private static Iface.Drawing.IInstalledFontCollection _staticInstance;

        /// <summary>
        /// Gets a String collection that includes the names of all the font families that are installed on the system.
        /// </summary>
        public static string[] Families
        {
            get
            {
                CheckForStaticInstance();
                // The names come from the shared back-end collection each time Families is read.
                return _staticInstance.Families;
            }
        }

        /// <summary>
        /// The back-end font collection is created on first use and reused for all later reads of
        /// Families.
        /// </summary>
        private static void CheckForStaticInstance()
        {
            if (_staticInstance == null)
                _staticInstance = UIFactory.newInstalledFontCollection();
        }
	}

	/// <summary>
	/// Brush that paints an area with a linear gradient between two colors.
	/// </summary>
    public class LinearGradientBrush : Brush, IDisposable
    {
        #region ATTRIBUTES
        private Iface.Drawing.ILinearGradientBrush _linearGradBrush;
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Creates a LinearGradientBrush from two points and two colors
        /// </summary>
        /// <param name="point1"> Integer start point</param>
        /// <param name="point2"> Integer end point</param>
        /// <param name="color1"> first color</param>
        /// <param name="color2"> second color</param>
        public LinearGradientBrush(Point point1, Point point2, Color color1, Color color2)
        {
            // The same back-end object is stored both as the gradient brush and as the base
            // Brush's _brush, so fill calls and the colour properties act on the one object.
            _linearGradBrush = UIFactory.newLinearGradientBrush(point1, point2, color1, color2);
            _brush = _linearGradBrush;
        }

        /// <summary>
        /// Creates a LinearGradientBrush from two points and two colors
        /// </summary>
        /// <param name="point1"> Float start point</param>
        /// <param name="point2"> Float end point</param>
        /// <param name="color1"> first color</param>
        /// <param name="color2"> second color</param>
        public LinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2)
        {
            // The float constructor stores the brush in both fields the same way as the integer
            // one.
            _linearGradBrush = UIFactory.newLinearGradientBrush(point1, point2, color1, color2);
            _brush = _linearGradBrush;
        }

        /// <summary>
        /// Gets or sets the starting color for the gradient
        /// </summary>
        public Color StartColor
        {
            get { return _linearGradBrush.StartColor; }
            set { _linearGradBrush.StartColor = value; }
        }

        /// <summary>
        /// Gets or sets the ending color for the gradient
        /// </summary>
        public Color EndColor
        {
            get { return _linearGradBrush.EndColor; }
            set { _linearGradBrush.EndColor = value; }
        }
        #endregion
    }

	/// <summary>
	/// Contains the information appropriate for the Paint event
	/// </summary>
    public class PaintEventArgs : Melmedex.UI.Toolkit.EventArgs
    {
        #region ATTRIBUTES
        private Graphics _graphics;
        private Rectangle _bounds;
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Creates the arguments for a repaint of the control content.
        /// </summary>
        /// <param name="graphics">Graphic instance</param>
        /// <param name="bounds">Bounds to be redrawn</param>
        public PaintEventArgs(Graphics graphics, Rectangle bounds)
        {
            // The Graphics is stored as given; these arguments do not dispose it.
            _graphics = graphics;
            _bounds = bounds;
        }

        internal PaintEventArgs(Iface.PaintEventArgs oldArgs)
        {
            // A new Graphics wrapper is made around the back-end surface for each event. The
            // back-end surface is shared with the original arguments.
            _graphics = new Graphics(oldArgs.Graphics);
            _bounds = oldArgs.Bounds;
        }

        /// <summary>
        /// Graphics instance
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Bounds to be redrawn
        /// </summary>
        public Rectangle Bounds
        {
            get { return _bounds; }
        }
        #endregion
    }

	/// <summary>
	/// Encapsulates a Pen.
	/// </summary>
    public sealed class Pen : IDisposable
	{
        #region ATTRIBUTES
        private Iface.Drawing.IPen _pen;
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Creates a pen based on the color specified.
        /// </summary>
        /// <param name="color">Color</param>
        public Pen(Color color)
        {
            // The pen starts with only its colour set. Width, dash, cap, join and miter settings
            // are whatever the back end uses by default until changed.
            _pen = UIFactory.newPen(color);
        }

        /// <summary>
        /// Gets or sets the color of the pen.
        /// </summary>
        public Color Color
        {
            get { return _pen.Color; }
            set { _pen.Color = value; }
        }

        /// <summary>
        /// Gets or sets the width of the pen.
        /// </summary>
        public float Width
        {
            get { return _pen.Width; }
            set { _pen.Width = value; }
        }

        /// <summary>
        /// Gets or sets the style used for dashed lines drawn with this Pen
        /// </summary>
        public DashStyle DashStyle
        {
            get { return _pen.DashStyle; }
            set { _pen.DashStyle = value; }
        }

        /// <summary>
        /// Gets or sets the cap style used at the end of lines drawn with this Pen.
        /// </summary>
        public CapStyle CapStyle
        {
            get { return _pen.CapStyle; }
            set { _pen.CapStyle = value; }
        }

        /// <summary>
        /// Gets or sets the join style for the ends of two consecutive lines drawn with this Pen.
        /// </summary>
        public JoinStyle JoinStyle
        {
            get { return _pen.JoinStyle; }
            set { _pen.JoinStyle = value; }
        }

        /// <summary>
        /// Gets or sets the limit of the thickness of the join on a mitered corner.
        /// </summary>
        public float MiterLimit
        {
            get { return _pen.MiterLimit; }
            // The miter limit matters only for joins of the miter kind.
            set { _pen.MiterLimit = value; }
        }

        /// <summary>
        /// Releases the resources used by this Pen.  
        /// </summary>
        public void Dispose()
		{
            // Disposing releases the back-end pen, so the pen should not be used for drawing after
            // this.
            _pen.Dispose();
		}
        #endregion

        #region INTERNAL METHODS
        internal Iface.Drawing.IPen InternalPen
        {
            get { return _pen; }
        }
        #endregion
	}
}
