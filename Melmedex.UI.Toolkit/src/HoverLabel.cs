/*
 * Draws a single line of text, optionally preceded by a 16 by 16 image, and reacts to the pointer.
 * Entering can underline the text, switch to a white background and pop up a WhatsThis hint;
 * pressing turns the background dark khaki; leaving restores the theme background and a normal
 * font. The HoverBehaviour flags choose which hover effects apply, and the constructor enables
 * both.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
namespace Melmedex.UI.Toolkit
{
    public class HoverLabel : UserControl
    {
        public HoverLabel()
        {
            BackColor = Theme.DataLabelBackColor;
            ForeColor = Melmedex.Utilities.Palette.Black;
            HoverBehaviour = Behaviour.UnderlineHighlight;
        }

        public HoverLabel(string text)
            : this()
        {
            this.Text = text;
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // Invalidates only when the text actually changes, so assigning the same value
                // again causes no repaint.
                if (value != this.Text)
                {
                    _text = value;
                    Invalidate();
                }
            }
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                if (value != this.Image)
                {
                    _image = value;
                }
            }
        }

        public string WhatsThisText
        {
            get { return _whatsThisText; }
            set { _whatsThisText = value; }
        }

        public Behaviour HoverBehaviour
        {
            get{ return hoverBehaviour;}
            set{ hoverBehaviour = value;}
        }

        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
        {
            DrawText(args.Graphics);
            if (this.Image != null)
            {
                DrawImage(args.Graphics);
            }

            base.OnPaint(args);
        }

        private void DrawText(Graphics graphics)
        {
            StringFormat stringFormat = new StringFormat();
            stringFormat.HorizontalAlignment = StringAlignment.Near;
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;
            TextRenderer.DrawText(graphics, Pens.Black, Font, (RectangleF)TextRegion, stringFormat, Text);
            stringFormat.Dispose();
        }

        /// <summary>
        /// The text starts at TEXT_PADDING_WITHOUT_IMAGE or TEXT_PADDING_AFTER_IMAGE and is centred
        /// vertically, so a 24-high label with 14-high text puts it at y 5. The rectangle is
        /// exactly the measured text size, with ellipsis trimming set in DrawText.
        /// </summary>
        private Rectangle TextRegion
        {
            get
            {
                Size size = Size;
                Size textSize = Size.Truncate(Graphics.MeasureStringWithNonspecificGraphics(Text, Font));
                Point location = new Point(this.Image == null ? TEXT_PADDING_WITHOUT_IMAGE : TEXT_PADDING_AFTER_IMAGE, (size.Height - textSize.Height) / 2);
                Size sizeR = new Size(textSize.Width, textSize.Height);
                return new Rectangle(location, sizeR);
            }
        }

        /// <summary>
        /// The image sits 2 pixels in and is centred vertically; a 24-high label places it at y 4.
        /// </summary>
        private void DrawImage(Graphics graphics)
        {
            Size size = Size;
            Size imageSize = new Size(IMAGE_WIDTH, IMAGE_HEIGHT);
            Point location = new Point(TEXT_PADDING_WITHOUT_IMAGE, (size.Height - IMAGE_HEIGHT) / 2);
            graphics.DrawImage(_image, new Rectangle(location, imageSize));
        }

        protected override void OnMouseEnter(EventArgs args)
        {
            // A new WhatsThis is created on each entry and shows the hint at the label's
            // bottom-right corner.
            if (!string.IsNullOrEmpty(WhatsThisText))
            {
                Size whatsThisSize = Size;
                whatsThis = new WhatsThis();
                whatsThis.Hide();//hide immediately to prevent flickering
                whatsThis.Show(WhatsThisText, this, new Point(whatsThisSize.Width, whatsThisSize.Height));
            }  
            // Flags are tested bit by bit, so UnderlineHighlight (3) enables both effects.
            if ((HoverBehaviour & Behaviour.Underline) == Behaviour.Underline)
            {
                Font = new Font(Font.FamilyName, Font.PointSize, FontStyle.Underline);
            }
            if ((HoverBehaviour & Behaviour.Highlight) == Behaviour.Highlight)
            {
                BackColor = Melmedex.Utilities.Palette.White;
            }
            base.OnMouseEnter(args);
        }

        protected override void OnMouseLeave(EventArgs args)
        {
            // Restores background and font whichever hover effects were enabled.
            BackColor = Theme.DataLabelBackColor;
            Font = new Font(Font.FamilyName, Font.PointSize, FontStyle.Normal);
            base.OnMouseLeave(args);
        }

        protected override void OnMouseDown(MouseEventArgs args)
        {
            // The pressed colour stays until the mouse leaves and OnMouseLeave restores the theme
            // colour.
            BackColor = Melmedex.Utilities.Palette.DarkKhaki;
            base.OnMouseDown(args);
        }

        private string _text;
        private string _whatsThisText;
        private Image _image;
        private WhatsThis whatsThis;
        protected const int IMAGE_WIDTH = 16;
        protected const int IMAGE_HEIGHT = 16;
        protected const int PADDING_BETWEEN_IMAGE_AND_TEXT = 5;
        private const int TEXT_PADDING_WITHOUT_IMAGE = 2;
        /// <summary>
        /// Evaluates to 23: the 2-pixel margin, the 16-pixel image and 5 pixels of spacing.
        /// </summary>
        private const int TEXT_PADDING_AFTER_IMAGE = TEXT_PADDING_WITHOUT_IMAGE + IMAGE_WIDTH + PADDING_BETWEEN_IMAGE_AND_TEXT;
        private Behaviour hoverBehaviour;
        [Flags]
        public enum Behaviour
        {
            None = 0,
            Underline = 1,
            Highlight = 2,
            UnderlineHighlight = 3
        }
    }
}
