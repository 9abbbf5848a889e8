#region Using Directives

using Melmedex.UI.Toolkit.Interfaces.Drawing;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Static methods that are useful when rendering text.
    /// </summary>
    public static class TextRenderer
    {
        #region Public Methods

        /// <summary>
        /// This method calculate the size of the given text to be drawn with the given
        /// font.
        /// </summary>
        /// <param name="graphics">The Graphics on which we want to render</param>
        /// <param name="font">The Font to use when rendering the text</param>
        /// <param name="text">The string of text</param>
        /// <returns>The SizeF of the rendered text</returns>
        public static Drawing.SizeF MeasureText(Drawing.Graphics graphics, Drawing.Font font, string text)
        {
            // The shared renderer is created on first use. Nothing locks this step, so concurrent
            // first calls can each create one.
            CheckForStaticInstance();
            // A null graphics or font throws NullReferenceException here.
            return _staticInstance.MeasureText(graphics.InternalObject, font.InternalObject, text);
        }

        /// <summary>
        /// Draws the specified text string at the specified location with the specified Pen and Font objects.
        /// </summary>
        /// <param name="graphics">The System.Drawing.Graphics for the clipping region.</param>
        /// <param name="pen">The System.Drawing.Pen that determines the color of the glyphs and a background.</param>
        /// <param name="font">The System.Drawing.Font to apply to the string.</param>
        /// <param name="rect">The System.Drawing.Rectangle that represents the rectangle in which the text is drawn.</param>
        /// <param name="format">The System.Drawing.StringFormat that specifies the formatting ot the string like alignment and line truncation.</param>
        /// <param name="text">The text to draw.</param>
        public static void DrawText(Drawing.Graphics graphics, Drawing.Pen pen, Drawing.Font font, Drawing.RectangleF rect, Drawing.StringFormat format, string text)
        {
            DrawText(graphics, pen, font, rect, format, text, false);
        }

        /// <summary>
        /// Returns a string possibly shortened with an ellipsis to fit within a certain width, in pixels.
        /// If the text width is greater than the constraining width, we return a new string with the largest number
        /// of characters within the given constrining width that can be displayed followed by an ellipsis ("...").
        /// </summary>
        /// <param name="graphics">Graphics object used to render the text.</param>
        /// <param name="font">The font used to render the text.</param>
        /// <param name="text">The string we want to restrict the width of.</param>
        /// <param name="constrainingWidth">The constraining horizontal text width.</param>
        /// <returns>A string possibly shortened with an ellipsis to fit the given constraining text width.</returns>
        public static string GetStringWithEllipsis(Drawing.Graphics graphics, Drawing.Font font, string text, float constrainingWidth)
        {
            // Text that already fits is returned unchanged, with no ellipsis.
            float textWidth = MeasureText(graphics, font, text).Width;
            if (textWidth <= constrainingWidth)
            {
                return text;
            }
            // calculate the width of the ".'
            float ellipsisWidth = MeasureText(graphics, font, "...").Width;
            // The ellipsis width is subtracted first. For example, a limit of 100 and an ellipsis
            // of 12 leave 88 for the text itself.
            float subtractedWidth = constrainingWidth - ellipsisWidth;
            int strLength = text.Length;
            string shortString = string.Empty;
            for (int i = 0; i < strLength; i++)
            {
                shortString += text[i].ToString();
                float shortStringWidth = MeasureText(graphics, font, shortString).Width;
                // Characters are added one at a time until the width reaches the limit. The
                // character that reached it is removed, so the prefix stays under the limit.
                if (shortStringWidth >= subtractedWidth)
                {
                    // remove the last character from the string.
                    shortString = shortString.Remove(i);
                    break;
                }
            }
            // If the loop ends without breaking, the whole text is kept and "..." is still added.
            shortString = shortString + "...";
            return shortString;
        }

        /// <summary>
        /// Draws the specified text string at the specified location with the specified Pen and Font objects.
        /// </summary>
        /// <param name="graphics">The System.Drawing.Graphics for the clipping region.</param>
        /// <param name="pen">The System.Drawing.Pen that determines the color of the glyphs and a background.</param>
        /// <param name="font">The System.Drawing.Font to apply to the string.</param>
        /// <param name="rect">The System.Drawing.Rectangle that represents the rectangle in which the text is drawn.</param>
        /// <param name="format">The System.Drawing.StringFormat that specifies the formatting ot the string like alignment and line truncation.</param>
        /// <param name="text">The text to draw.</param>
        /// <param name="showMnemonic">True to display Mnemonic Characters, False otherwise.</param>
        public static void DrawText(Drawing.Graphics graphics, Drawing.Pen pen, Drawing.Font font, Drawing.RectangleF rect, Drawing.StringFormat format, string text, bool showMnemonic)
        {
            CheckForStaticInstance();
            // A null pen, font, format or graphics throws NullReferenceException here.
            _staticInstance.DrawText(graphics.InternalObject, pen.InternalPen, font.InternalObject, rect, format.InternalObject, text, showMnemonic);
        }

        #endregion


        #region Private Methods

        private static void CheckForStaticInstance()
        {
            if (_staticInstance == null)
            {
                _staticInstance = UIFactory.newTextRenderer();
            }
        }

        #endregion


        #region Private Members

        /// <summary>
        /// The renderer is created lazily by CheckForStaticInstance and then shared by all calls
        /// for the lifetime of the process.
        /// </summary>
        private static Interfaces.ITextRenderer _staticInstance = null;

        #endregion
    }
}
