using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using System;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>
    /// Base class for the ToolBarButton and ToolBarSplitButton classes.
    /// Contains useful event dispatch methods for the derived types.
    /// </summary>
    public abstract class ToolBarButtonBase
    {
        private string _text;
        private Melmedex.UI.Toolkit.Drawing.Size _textSize;
        private Image _image;
        private Melmedex.UI.Toolkit.Drawing.Point _location;
        private Melmedex.UI.Toolkit.Drawing.Size _size;
        private bool _enabled;
        private bool _visible;
        private ToolBar _parentToolBar;
        private ToolBar.ToolBarDisplayMode _displayMode;
        private Padding _padding;
        private bool _mouseDownOnButton;
        private bool _mouseOverButton;

        /// <summary>
        /// Every image is laid out in a fixed 16 by 16 cell whatever its real size.
        /// </summary>
        protected const int IMAGE_WIDTH = 16;
        protected const int IMAGE_HEIGHT = 16;

        protected const int PADDING_BETWEEN_IMAGE_AND_TEXT = 1;

        protected abstract void OnPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics);

        //==============
        // Constructors
        //==============

        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolBarButtonBase()
        {
            _text = String.Empty;
            _enabled = true;
            _visible = true;
            // Setting DisplayMode here computes _size before the padding is assigned, so the first
            // size uses zero padding until layout sets the mode again.
            this.DisplayMode = ToolBar.ToolBarDisplayMode.ImageAndText;

            // Set the preferred size
            _size = GetPreferredSize(_displayMode);

            _padding = new Padding(4, 4, 3, 3);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="text">Default text of the button.</param>
        public ToolBarButtonBase(string text)
            : this()
        {
            // Text measurement needs a parent tool bar, so text set before the button is added is
            // measured only when it is added.
            this.Text = text;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="image">Default image for the button.  This image will be drawn
        /// depending on what the display mode is for this ToolBarButton.</param>
        public ToolBarButtonBase(Image image)
            : this()
        {
            this.Image = image;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="text">Text for the button.</param>
        /// <param name="image">Image for the button.</param>
        public ToolBarButtonBase(string text, Image image)
            : this()
        {
            this.Text = text;
            this.Image = image;
        }

        //============
        // Properties
        //============

        /// <summary>
        /// Gets or sets the text of the button.
        /// </summary>
        public string Text
        {
            get { return _text; }

            set
            {
                // Null is stored as an empty string so Text.Length is always safe to read.
                if (value == null)
                    value = String.Empty;

                if (value != this.Text)
                {
                    _text = value;

                    // The text size must be re-measured before the layout pass reads it for the
                    // new preferred width.
                    CacheTextSize();
                    MarkToolBarButtonDirty();
                    MarkLayoutDirty();
                }
            }
        }

        /// <summary>
        /// The tool bar that contains this button.
        /// </summary>
        public ToolBar Parent
        {
            get { return _parentToolBar; }
        }

        /// <summary>
        /// Gets or sets the image for the button.  This image will be shown,
        /// depending on where the display state of this tool bar is.
        /// </summary>
        public Image Image
        {
            get { return _image; }

            set
            {
                // Gaining or losing an image changes both width and whether the button can be
                // shrunk to image only, so layout is redone.
                if (value != this.Image)
                {
                    _image = value;

                    MarkToolBarButtonDirty();
                    MarkLayoutDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the button is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }

            set
            {
                if (value != this.Enabled)
                {
                    _enabled = value;
                    MarkToolBarButtonDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the button is visible.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }

            set
            {
                // Showing or hiding a button moves every button to its right, hence the layout
                // pass.
                if (value != this.Visible)
                {
                    _visible = value;
                    MarkToolBarButtonDirty();
                    MarkLayoutDirty();
                }
            }
        }

        internal void ProcessOnPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            OnPaint(graphics);
        }

        internal void ProcessMouseEnter(EventArgs args)
        {
            OnMouseEnter(args);
        }

        internal void ProcessMouseLeave(EventArgs args)
        {
            OnMouseLeave(args);
        }

        internal bool ProcessMouseMove(MouseEventArgs args)
        {
            // Hover is recomputed on every move from the pointer position, before the overridable
            // handler runs.
            this.MouseOverButton = this.Bounds.Contains(args.Location);

            return OnMouseMove(args);
        }

        internal bool ProcessMouseDown(MouseEventArgs args)
        {
            return OnMouseDown(args);
        }

        internal bool ProcessMouseUp(MouseEventArgs args)
        {
            return OnMouseUp(args);
        }

        internal bool ProcessMouseDoubleClick(MouseEventArgs args)
        {
            return OnMouseDoubleClick(args);
        }

        internal void InternalSetParentPodToolBar(ToolBar parentPodToolBar)
        {
            _parentToolBar = parentPodToolBar;
            // Text is re-measured against the new parent's font; with a null parent the old
            // measurement is kept.
            CacheTextSize();
        }

        /// <summary>
        /// Gets or sets how the button is to be drawn: just an image,
        /// or with an image and text.
        /// </summary>
        protected internal ToolBar.ToolBarDisplayMode DisplayMode
        {
            get { return _displayMode; }

            set
            {
                // Assigning the mode does not repaint or relayout; the caller must position and
                // invalidate afterwards.
                _displayMode = value;
                _size = GetPreferredSize(value);
            }
        }

        protected internal Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
        {
            get { return new Melmedex.UI.Toolkit.Drawing.Rectangle(_location.X, _location.Y, _size.Width, _size.Height); }
        }

        /// <summary>
        /// Gets or sets the top-left location of the button relative to its parent
        /// tool bar.
        /// </summary>
        protected internal Melmedex.UI.Toolkit.Drawing.Point Location
        {
            get { return _location; }

            set
            {
                // Moving a button does not invalidate it; the tool bar repaints through its own
                // layout and size changes.
                if (value != this.Location)
                {
                    _location = value;
                }
            }
        }

        /// <summary>
        /// Example with padding 4,4,3,3: image only is 4+16+3=23 by 4+16+3=23; with text 40 wide it
        /// grows to 23+1+40=64.
        /// </summary>
        protected internal virtual Melmedex.UI.Toolkit.Drawing.Size GetPreferredSize(ToolBar.ToolBarDisplayMode displayMode)
        {
            Melmedex.UI.Toolkit.Drawing.Size prefSize = new Melmedex.UI.Toolkit.Drawing.Size(
            this.Padding.Left + IMAGE_WIDTH + this.Padding.Right, 
            this.Padding.Top + IMAGE_HEIGHT + this.Padding.Bottom);

            // Empty text is measured as image only even in image-and-text mode.
            if (displayMode == ToolBar.ToolBarDisplayMode.ImageAndText && this.Text.Length != 0)
            {
                int height = this.Padding.Top + _textSize.Height + this.Padding.Bottom;

                // if the text height is bigger than the prefSize height, make the prefSize
                // height equal to the text height
                if (height > prefSize.Height)
                    prefSize.Height = height;

                // With no image the 16-pixel image cell is dropped and width is padding plus text.
                if (this.Image == null)
                {
                    prefSize.Width = this.Padding.Left + _textSize.Width + this.Padding.Right;
                }
                else
                {
                    prefSize.Width += PADDING_BETWEEN_IMAGE_AND_TEXT + _textSize.Width;
                }
            }

            return prefSize;
        }
        
        /// <summary>
        /// Gets the padding for the contents of the button.  Padding is the space between the
        /// content and the edge of the button.
        /// </summary>
        protected Melmedex.UI.Toolkit.Padding Padding
        {
            get { return _padding; }
        }

        /// <summary>
        /// Gets the tool bar that contains this button.
        /// </summary>
        protected ToolBar ParentToolBar
        {
            get { return _parentToolBar; }
        }

        /// <summary>
        /// Gets the image bounds (location and size where the image
        /// (whether it be the button image, or the split button dropdown
        /// image) is drawn).
        /// </summary>
        protected Melmedex.UI.Toolkit.Drawing.Rectangle ImageBounds
        {
            get
            {
                return new Melmedex.UI.Toolkit.Drawing.Rectangle(
                    this.Bounds.X + this.Padding.Left, this.Bounds.Y + this.Padding.Top,
                    IMAGE_WIDTH, IMAGE_HEIGHT);
            }

        }

        /// <summary>
        /// Gets the text bounds (the location and size of the drawn text).
        /// </summary>
        protected Melmedex.UI.Toolkit.Drawing.Rectangle TextBounds
        {
            get
            {
                int textLeft;

                if (this.Image != null)
                {
                    // Text starts one pixel right of the image cell and spans the full button
                    // height.
                    textLeft = this.ImageBounds.X + IMAGE_WIDTH + PADDING_BETWEEN_IMAGE_AND_TEXT;
                }
                else
                {
                    textLeft = this.Bounds.X + this.Padding.Left;
                }

                return new Melmedex.UI.Toolkit.Drawing.Rectangle(
                    textLeft, this.Bounds.Y, _textSize.Width, this.Bounds.Height);
            }

        }

        /// <summary>
        /// Whether the mouse is currently over the button.
        /// </summary>
        protected bool MouseOverButton
        {
            get { return _mouseOverButton; }

            set
            {
                if (value != this.MouseOverButton)
                {
                    _mouseOverButton = value;
                    MarkToolBarButtonDirty();
                }
            }
        }

        /// <summary>
        /// Whether the mouse is currently down on the button.
        /// </summary>
        protected bool MouseDownOnButton
        {
            get { return _mouseDownOnButton; }

            set
            {
                if (value != this.MouseDownOnButton)
                {
                    _mouseDownOnButton = value;
                    MarkToolBarButtonDirty();
                }
            }
        }

        //==================
        // Protected Methods
        //==================

        /// <summary>
        /// Draws the image of the generic button, preferably with graying the image if the
        /// button is not enabled.
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        protected void DrawImage(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!Enabled)
            {
                graphics.DrawImageInGrayScale(this.Image, this.ImageBounds);

                return;
            }
            
            graphics.DrawImage(this.Image, this.ImageBounds);
        }

        /// <summary>
        /// Draws the text of the generic button.
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        protected void DrawText(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Pen pen;

            if (this.Enabled)
            {
                // Drawing text needs a parent tool bar for its colour and font, so it must only
                // run while the button is attached.
                pen = new Pen(ParentToolBar.ForeColor);
            }
            else
            {
                pen = new Pen(Utilities.Palette.Gray);
            }
            
            graphics.DrawText(pen, this.ParentToolBar.Font, this.TextBounds, this.Text);
            pen.Dispose();
        }

        //==============================
        //
        // Mouse Processing (Press, move)
        //
        //==============================

        protected virtual void OnMouseEnter(EventArgs args)
        {
            this.MouseOverButton = true;
        }

        protected virtual void OnMouseLeave(EventArgs args)
        {
            this.MouseOverButton = false;
        }

        protected virtual bool OnMouseMove(MouseEventArgs args)
        {
            return true;
        }

        protected virtual bool OnMouseDown(MouseEventArgs args)
        {
            this.MouseDownOnButton = true;

            return true;
        }

        protected virtual bool OnMouseUp(MouseEventArgs args)
        {
            this.MouseDownOnButton = false;

            return true;
        }

        protected virtual bool OnMouseDoubleClick(MouseEventArgs args)
        {
            // False tells the caller the double click was not handled by this button.
            return false;
        }

        //============
        // Protected methods
        //============
        
        protected void MarkLayoutDirty()
        {
            // if I am part of a tool bar, tell that tool bar
            if (ParentToolBar != null)
                ParentToolBar.LayoutButtons(true);
        }

        /// <summary>
        /// Marks the control dirty - causes a repaint of the control.
        /// </summary>
        protected void MarkToolBarButtonDirty()
        {
            // if I am part of a tool bar, tell that tool bar
            if (ParentToolBar != null)
                ParentToolBar.Invalidate(this.Bounds);
        }

        /// <summary>
        /// Caches the text size of this generic button.
        /// </summary>
        protected void CacheTextSize()
        {
            if (ParentToolBar == null)
                return;

            // Measurement is rounded up so text is never clipped by a fractional pixel.
            FontMetrics fm = new FontMetrics(ParentToolBar);

            _textSize = Melmedex.UI.Toolkit.Drawing.Size.Ceiling(
            fm.MeasureString(this.Text, ParentToolBar.Font));

            fm.Dispose();
        }

        //=============
        // Static Methods
        //=============

        /// <summary>
        /// Draw a generic highlight to the supplied rectangle (used for when the mouse is
        /// over a tool bar button).
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        /// <param name="rect">Rectangle.</param>
        protected static void DrawHighlight(Melmedex.UI.Toolkit.Drawing.Graphics graphics, Melmedex.UI.Toolkit.Drawing.Rectangle rect)
        {
            DrawAccent(
                graphics,
                rect,
                new Color(255, 199, 58, 255),
                new Color(255, 178, 35));
        }

        /// <summary>
        /// Draw a generic depressed accent to the supplied rectangle (used for when the button
        /// is currently being clicked down, but is not currently checked).
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        /// <param name="rect">Rectangle.</param>
        protected static void DrawDepressed(Melmedex.UI.Toolkit.Drawing.Graphics graphics, Melmedex.UI.Toolkit.Drawing.Rectangle rect)
        {
            DrawAccent(
                graphics,
                rect,
                new Color(191, 103, 3, 255),
                new Color(226, 123, 4, 147));
        }

        /// <summary>
        /// Draw a generic checked accent to the supplied rectangle (used for indicating that
        /// the button has been checked).
        /// </summary>
        /// <param name="graphics">Graphics device.</param>
        /// <param name="rect">Rectangle.</param>
        protected static void DrawChecked(Melmedex.UI.Toolkit.Drawing.Graphics graphics, Melmedex.UI.Toolkit.Drawing.Rectangle rect)
        {
            DrawAccent(
                graphics,
                rect,
                new Color(221, 116, 4, 255),
                new Color(237, 128, 4, 253));
        }

        /// <summary>
        /// Draws a smooth, generic accent around the control.
        /// </summary>
        /// <param name="graphics">The device to draw the accent on.</param>
        /// <param name="rect">Rectangle to draw accent around.</param>
        /// <param name="backColor">The color that fills the whole rectangle and shows as its border.</param>
        /// <param name="foreColor">The color that fills the inside of the border.</param>
        protected static void DrawAccent(Melmedex.UI.Toolkit.Drawing.Graphics graphics, Melmedex.UI.Toolkit.Drawing.Rectangle rect, 
        Color backColor, Color foreColor)
        {
            // enable Antialiasing for extra quality in drawing the border
            graphics.Antialiasing = true;

            // Set the clipping (so that all points outside rect are lost.
            GraphicsPath clip = new GraphicsPath();
            // Clipping to the rounded outline keeps the square gradient fills below inside the
            // rounded corners.
            clip.AddRoundedRectangle(rect, 4);
            graphics.SetClip(clip);
            
            // Fill the background.
            SolidBrush whiteBrush = new SolidBrush(backColor);
            graphics.FillRoundedRectangle(whiteBrush, rect, 4);
            whiteBrush.Dispose();

            // Fill the inside of the accent border.
            SolidBrush grayBrush = new SolidBrush(foreColor);
            // Inset by one pixel on each side so the back colour shows as a one-pixel border.
            graphics.FillRoundedRectangle(grayBrush, 
                new Melmedex.UI.Toolkit.Drawing.Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2), 4);
            grayBrush.Dispose();

            // Just below y-center
            int yC = rect.Y + (rect.Height / 2);

            // +bottom region
            Melmedex.UI.Toolkit.Drawing.Rectangle fullRectHighlight = new Melmedex.UI.Toolkit.Drawing.Rectangle(rect.X, yC, rect.Width, rect.Bottom - yC - 1);
            LinearGradientBrush highlight1 = new LinearGradientBrush(
                fullRectHighlight.Location,
                new Melmedex.UI.Toolkit.Drawing.Point(fullRectHighlight.Left, fullRectHighlight.Bottom),
                new Color(255, 255, 255, 10),
                new Color(255, 255, 255, 150));
            graphics.FillRectangle(highlight1, fullRectHighlight);
            highlight1.Dispose();

            // top-half shading
            Melmedex.UI.Toolkit.Drawing.Rectangle halfRectHighlight = new Melmedex.UI.Toolkit.Drawing.Rectangle(rect.X, rect.Y, rect.Width, yC - rect.Y);
            LinearGradientBrush highlight2 = new LinearGradientBrush(
                halfRectHighlight.Location,
                new Melmedex.UI.Toolkit.Drawing.Point(halfRectHighlight.Left, halfRectHighlight.Bottom),
                new Color(255, 255, 255, 201),
                new Color(255, 255, 255, 58));
            graphics.FillRectangle(highlight2, halfRectHighlight);
            highlight2.Dispose();

            // Draw the edges
            Pen graylineR = new Pen(new Color(255, 255, 255, 90));
            graphics.DrawLine(graylineR, new Melmedex.UI.Toolkit.Drawing.Point(rect.Left, rect.Bottom),
                new Melmedex.UI.Toolkit.Drawing.Point(rect.Right, rect.Bottom));
            graylineR.Dispose();

            // Reset clipping and antialiasing.
            graphics.ResetClip();
            // Clip and antialiasing are reset here because the graphics object is shared with the
            // image and text drawn afterward.
            graphics.Antialiasing = false;
        }
    }
}
