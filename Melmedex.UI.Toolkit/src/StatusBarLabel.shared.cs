/*
 * Paints a status bar label itself: a background fill, an optional 16x16 image at the left, and
 * text placed after the image and centred vertically. Setting Text or Image invalidates only when
 * the value changes. Mouse enter and leave flip a hover flag and repaint, so the text can be
 * underlined while hovered when the chosen behaviour flags ask for it.
 */
#region Using Directives
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;
using Melmedex.Utilities;

#endregion

namespace Melmedex.UI.Toolkit
{
    [Published]
    public partial class StatusBarLabel : StatusBarUserItem
    {
        /// <summary>
        /// The values combine as flags. UnderlineHighlight equals Underline | Highlight (1 | 2 =
        /// 3), so a bit test for Underline is true for both Underline and UnderlineHighlight.
        /// </summary>
        [Published]
        [System.Flags]
        public enum MouseOverBehavior
        {
            [Published]
            None = 0,
            [Published]
            Underline = 1,
            [Published]
            Highlight = 2,
            [Published]
            UnderlineHighlight = 3
        };

        private string _text;
        private Image _image;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarLabel"></see> class.
        /// </summary>
        [Published]
        public StatusBarLabel()
        {
            // Assignments go through the property setters and their change checks. Image = null
            // matches the field's initial value, so that line does not invalidate.
            this.Text = string.Empty;
            this.Image = null;
            this.LabelMouseOverBehavior = MouseOverBehavior.None;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarLabel"/> class with the specified text.
        /// </summary>
        /// <param name="text"></param>
        [Published]
        public StatusBarLabel(string text) : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// Gets or sets the Text label.
        /// </summary>
        [Published]
        public string Text
        {
            get { return _text; }
            set
            {
                // String != compares by value, so assigning equal text skips the repaint.
                if (value != this.Text)
                {
                    _text = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Image label.
        /// </summary>
        [Published]
        public Image Image
        {
            get { return _image; }
            set
            {
                if (value != this.Image)
                {
                    _image = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets how the label reacts when the mouse is over it.
        /// </summary>
        /// <value></value>
        [Published]
        public MouseOverBehavior LabelMouseOverBehavior
        {
            get { return labelMouseOverBehaviour; }
            set { labelMouseOverBehaviour = value; }
        }

        [Published]
        protected override void OnPaint(Drawing.PaintEventArgs args)
        {
            // The background is filled first so that the text and image draw on top of it. The
            // brush is disposed right after the fill.
            SolidBrush backgroundBrush = new SolidBrush(BackColor);
            args.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);
            backgroundBrush.Dispose();

            DrawText(args.Graphics);

            if (this.Image != null)
            {
                DrawImage(args.Graphics);
            }

            base.OnPaint(args);
        }

        private const int IMAGE_WIDTH = 16;
        private const int IMAGE_HEIGHT = 16;
        private const int PADDING_BETWEEN_IMAGE_AND_TEXT = 5;
        private const int LEFT_PADDING = 2;
        private const int RIGHT_PADDING = 2;

        private void DrawText(Graphics graphics)
        {
            Size statusBarLabelSize = this.Size;
            Size measuredStringSize = Size.Truncate(Graphics.MeasureStringWithNonspecificGraphics(this.Text, this.Font));
            
            // With an image the text starts after the image slot at 2 + 16 + 5 = 23 pixels;
            // without one it starts at 2.
            int x = (this.Image == null) ? LEFT_PADDING : LEFT_PADDING + IMAGE_WIDTH + PADDING_BETWEEN_IMAGE_AND_TEXT;
            // Centres the text vertically: a 22-pixel label with 14-pixel text gives y = (22 - 14)
            // / 2 = 4. Text taller than the label gives a negative y.
            int y = (statusBarLabelSize.Height - measuredStringSize.Height) / 2;
            
            Point location = new Point(x, y);

            // Underlining needs both the hover flag and the Underline bit, so Underline and
            // UnderlineHighlight both underline; in every other case the style is Normal.
            FontStyle newFontStyle = (_mouseOverLabel && (LabelMouseOverBehavior & MouseOverBehavior.Underline) == MouseOverBehavior.Underline) ?
                FontStyle.Underline : FontStyle.Normal;

            Font regularFont = this.Font;
            // A new font is built on each paint from the family and size with the chosen style,
            // and it is disposed at the end of DrawText.
            Font fixedFont = new Font(regularFont.FamilyName, regularFont.PointSize, newFontStyle);
            
            using (Pen pen = new Pen(this.ForeColor))
            {
                using (StringFormat format = new StringFormat())
                {
                    TextRenderer.DrawText(graphics, pen, fixedFont, new RectangleF(location, new SizeF(this.Size.Width, this.Size.Height)), format, this.Text);
                }
            }
            fixedFont.Dispose();
        }

        private void DrawImage(Graphics graphics)
        {
            int x = LEFT_PADDING;
            // Centres the image vertically: a 22-pixel label gives y = (22 - 16) / 2 = 3. The
            // image is always drawn into a fixed 16x16 rectangle.
            int y = (this.Size.Height - IMAGE_HEIGHT) / 2;
            
            Point location = new Point(x, y);
            Size size = new Size(IMAGE_WIDTH, IMAGE_HEIGHT);

            graphics.DrawImage(_image, new Rectangle(location, size));
        }


        [Published]
        protected override void OnMouseEnter(EventArgs args)
        {
            // DrawText reads this flag, so Invalidate is needed for the underline to appear or
            // disappear.
            _mouseOverLabel = true;
            Invalidate();
            base.OnMouseEnter(args);
        }


        [Published]
        protected override void OnMouseLeave(EventArgs args)
        {
            _mouseOverLabel = false;
            Invalidate();
            base.OnMouseLeave(args);
        }

        [Published]
        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);
        }

        [Published]
        protected override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);
        }

        private MouseOverBehavior labelMouseOverBehaviour;
        private bool _mouseOverLabel;
    }
}
