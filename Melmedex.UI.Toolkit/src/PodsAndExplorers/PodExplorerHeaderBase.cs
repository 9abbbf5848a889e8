/*
 * Draws an 8 by 8 expand/collapse box at the left padding, centered vertically, with the title
 * text after it. Clicking the box, or double-clicking anywhere else, toggles the owner's
 * IsExpanded. The text size is measured and cached whenever the text or font changes. TextBounds
 * and PreferredSize use that cache together with the current Height. Subclasses supply
 * HeaderHeight and may replace TitleFont and DrawText.
 */
using System;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>A base class for the header bars displayed along the top of pods and explorers.</summary>
    public abstract class PodExplorerHeaderBase : UserControl
    {
        #region Constants

        const int EXPANSION_BOX_WIDTH = 8;
        const int EXPANSION_BOX_HEIGHT = 8;
        protected const int PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT = 10;

        #endregion

        #region Member variables

        private PodExplorerBase         _owner;

        private string                  _text;
        private Color                   _textColor;
        private Size                    _textSize;
        /// <summary>
        /// Only the Left padding is used here, as the X position of the expansion box.
        /// </summary>
        private Padding                 _headerPadding;

        #endregion

        #region Constructors, destructor, and finalizer

        protected PodExplorerHeaderBase(PodExplorerBase owner)
        {
            _owner = owner;

            // Text is never null, so the Length checks never fail.
            _text = string.Empty;
            _textColor = Utilities.Palette.Black;
            _headerPadding = new Padding(2, 2, 6, 6);
        }

        #endregion

        #region Public members
        
        public string Text
        {
            get { return _text; }
            set
            {
                if (value == null)
                    value = string.Empty;

                if (value != Text)
                {
                    _text = value;
                    // The size is cached before invalidating, so the next paint uses the new
                    // bounds.
                    CacheTextSize();
                    Invalidate();
                }
            }
        }

        public override Size PreferredSize
        {
            get
            {
                int height = EXPANSION_BOX_HEIGHT;
                int width = EXPANSION_BOX_WIDTH;

                // With no text the size is just the box, 8 by 8. With 50 by 14 text the width is 8
                // + 10 + 50 = 68 and the height is max(8, 14) = 14.
                if (Text.Length > 0)
                {
                    Rectangle titleBounds = TextBounds;
                    if (titleBounds.Height > height)
                        height = titleBounds.Height;
                    width += PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT + titleBounds.Width;
                }
                return new Size(width, height);
            }
        }

        #endregion

        #region Abstract members

        internal abstract int HeaderHeight { get; }

        #endregion

        #region Protected members

        protected virtual Font TitleFont
        {
            get { return Font; }
        }

        #endregion

        #region Protected event handler members

        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            // ExpansionBoxBounds is in client coordinates, matching args.Location.
            if (this.ExpansionBoxBounds.Contains(args.Location))
            {
                _owner.IsExpanded = !_owner.IsExpanded;
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);

            // Points inside the box are excluded, because OnMouseDown already toggles clicks
            // there.
            if (!this.ExpansionBoxBounds.Contains(args.Location))
            {
                _owner.IsExpanded = !_owner.IsExpanded;
            }
        }        

        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);

            Rectangle xBoxRect = ExpansionBoxBounds;

            // draw the gradient box behind the collapse tabs
            Point topLeft = new Point(xBoxRect.X, xBoxRect.Y);
            Point bottomRight = new Point(xBoxRect.Right, xBoxRect.Bottom);
            Color tlc = new Color(254, 254, 254);
            Color brc = new Color(194, 185, 169);
            Melmedex.UI.Toolkit.Drawing.Brush gradBrush = new LinearGradientBrush(topLeft, bottomRight, tlc, brc);
            args.Graphics.FillRectangle(gradBrush, xBoxRect);
            gradBrush.Dispose();

            // Outline ractangle around the the collapse tabs in the title bar.
            Pen tabBoxPen = new Pen( new Melmedex.Utilities.Color(80,111,140));
            args.Graphics.DrawRectangle(tabBoxPen, xBoxRect);
            tabBoxPen.Dispose();
            
            // Horizontal line (common to both plus and minus signs).
            Point horizLineStart = Point.Offset(xBoxRect.Location, 2, 4);
            // With a box at (x, y), this draws from (x+2, y+4) to (x+6, y+4), the minus sign.
            Point horizLineEnd = Point.Offset(horizLineStart, 4, 0);
            args.Graphics.DrawLine(Pens.Black, horizLineStart, horizLineEnd);

            // A collapsed owner shows a plus, made by adding a line from (x+4, y+2) to (x+4, y+6).
            // An expanded owner shows a minus.
            if (!_owner.IsExpanded)
            {
                // Vertical line (only appears on the plus sign).
                Point vertLineStart = Point.Offset(xBoxRect.Location, 4, 2);
                Point vertLineEnd = Point.Offset(vertLineStart, 0, 4);
                args.Graphics.DrawLine(Pens.Black, vertLineStart, vertLineEnd);
            }

            DrawText(args.Graphics);
        }    

        protected override void OnFontChanged(EventArgs args)
        {
            base.OnFontChanged(args);

            // The base call runs first so TitleFont reflects the new font before measuring.
            CacheTextSize();
        }

        #endregion
 
        #region Protected properties and methods

        protected Melmedex.Utilities.Color TextColor
        {
            get { return _textColor; }
            set
            {
                if (value != TextColor)
                {
                    _textColor = value;
                    // Only the text area is repainted, not the box.
                    Invalidate(TextBounds);
                }
            }
        }

        protected Rectangle TextBounds
        {
            get
            {
                Rectangle expansionBoxBounds = ExpansionBoxBounds;
                Size textSizeCached = _textSize;
                // With a left padding of 2, X is 2 + 8 + 10 = 20. With a height of 20 and text 13
                // high, Y is ceiling(3.5) = 4.
                return new Rectangle(
                    expansionBoxBounds.X + EXPANSION_BOX_WIDTH + PADDING_BETWEEN_EXPANSION_BOX_AND_RIGHT_OBJECT,
                    (int)System.Math.Ceiling((this.Height - textSizeCached.Height) / 2f),
                    textSizeCached.Width,
                    textSizeCached.Height);
            }
        }

        protected Rectangle ExpansionBoxBounds
        {
            // Integer division rounds down. For example, a height of 21 gives Y = 6.
            get { return new Rectangle(_headerPadding.Left, (Height - EXPANSION_BOX_HEIGHT) / 2, EXPANSION_BOX_WIDTH, EXPANSION_BOX_HEIGHT); }
        }

        protected virtual void DrawText(Graphics graphics)
        {
            // The text is left-aligned and vertically centered inside TextBounds.
            StringFormat stringFormat = new StringFormat();
            stringFormat.VerticalAlignment = StringAlignment.Center;
            stringFormat.HorizontalAlignment = StringAlignment.Near;
            Pen pen = new Pen(TextColor);
            graphics.DrawText(pen, TitleFont, TextBounds, stringFormat, Text); 
            
            pen.Dispose();
        }

        #endregion

        #region Private and internal methods

        private void CacheTextSize()
        {
            FontMetrics fontMetrics = new FontMetrics(this);
            // Measuring uses TitleFont, so an overriding bold font is measured correctly.
            // Size.Ceiling rounds fractional sizes up, so the text is not clipped.
            _textSize = Size.Ceiling(fontMetrics.MeasureString(Text, TitleFont));
        }

        #endregion
    }
}
