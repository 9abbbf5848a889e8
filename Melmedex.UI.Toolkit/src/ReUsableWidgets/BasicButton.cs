/*
 * Implements a lightweight button with no window of its own. A host supplies the control, font and
 * top-left location, forwards mouse events through the Process methods and paints the button
 * through ProcessPaint. The button keeps its text, image, colour, and hover and press state, and
 * most visible changes call the host's MarkButtonBoundsDirty so the host can lay out and repaint.
 * Its size is recomputed from text, image and padding on every read of Size or Bounds. A left
 * press released inside the bounds calls the host's OnButtonClick while the button is enabled.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Color = Melmedex.Utilities.Color;
using Graphics = Melmedex.UI.Toolkit.Drawing.Graphics;
using Rectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;

namespace Melmedex.UI.Toolkit.ReUsableWidgets
{
  internal class BasicButton
  {
    /// <summary>
    /// The owning control supplies the measuring context, font and position, and receives change
    /// and click notifications; Control may be null, in which case text is measured without it.
    /// </summary>
    internal interface IBasicButtonHost
    {
      Control Control { get; }
      Font Font { get; }
      PointF ButtonLocation { get; }
      void MarkButtonBoundsDirty();
      void MarkButtonSizeChanged();
      void OnButtonClick(EventArgs args);
    }

    #region Public Interface
    /// <summary>
    /// Starting padding for every new button; _padding is set only in the constructor and exposed
    /// only through a private getter, so a button keeps it for its lifetime.
    /// </summary>
    internal static Padding DefaultPadding = new Padding(2, 2, 2, 2);

    public BasicButton(IBasicButtonHost host)
    {
      _host = host;
      _text = string.Empty;
      _enabled = true;
      _color = new Color(229, 229, 229, 255);
      _padding = DefaultPadding;
    }

    #region String Properties
    public string Text
    {
      get { return _text; }
      set
      {
        // Null is stored as the empty string, so Text.Length and the measuring calls below never
        // see null; setting the same text again does not notify the host.
        if( value == null )
          value = string.Empty;

        if( value != Text )
        {
          _text = value;
          _host.MarkButtonBoundsDirty();
        }
      }
    }
    #endregion
    #region Image Properties
    public Image Image
    {
      get { return _image; }
      set
      {
        // The cached size is refreshed before the host is told, so a relayout triggered by the
        // notification measures with the new image.
        if(value != Image)
        {
          _image = value;
          CacheImageSize();
          _host.MarkButtonBoundsDirty();
        }
      }
    }

    public bool ForceIntegerDrawingForImage
    {
      get { return _forceIntegerDrawingForImage; }
      set
      {
        if(value != ForceIntegerDrawingForImage)
        {
          _forceIntegerDrawingForImage = value;
          _host.MarkButtonBoundsDirty();
        }
      }
    }
    #endregion

    #region Basic Control Properties
    public bool Enabled
    {
      // A hidden button reports itself disabled, so it ignores clicks and draws as disabled, while
      // the stored flag keeps the caller's value for when it is shown again.
      get { return _enabled && Visible; }
      set { _enabled = value; }
    }

    public bool Visible
    {
      get { return _visible; }
      set
      {
        // Unlike the other setters, this notifies the host even when the value is unchanged.
        _visible = value;
        _host.MarkButtonBoundsDirty();
      }
    }

    /// <summary>
    /// Recomputed on every read, which measures the text each time and also refreshes
    /// _usingMinWidth.
    /// </summary>
    public SizeF Size { get { return GetPreferredSize(); } }

    // Location from top left corner
    public PointF Location { get { return _host.ButtonLocation; } }

    public RectangleF Bounds
    {
      get
      {
        // A hidden button keeps its location but has zero size, which makes OnPaint return before
        // drawing anything.
        if(Visible)
          return new RectangleF(Location, Size);
        else
          return new RectangleF(Location, new SizeF(0, 0));
      }
    }

    public Color Color
    {
      get { return _color; }
      set
      {
        if(value != Color)
        {
          _color = value;
          _host.MarkButtonBoundsDirty();
        }
      }
    }

    public bool FlatStyle
    {
      get { return _flatStyle; }
      set
      {
        if(value != _flatStyle)
        {
          _flatStyle = value;
          _host.MarkButtonBoundsDirty();
        }
      }
    }

    /// <summary>
    /// Adds padding, image width and the image-text gap to the measured text, takes the taller of
    /// the text and image heights, rounds up and applies the 10x10 minimum. Example with 2-pixel
    /// padding: text 30.4x13.2 and a 16x16 image give 30.4+4+16+4 = 54.4 wide and max(17.2, 20) =
    /// 20 high, so 55x20. With no text and no image, 4x4 becomes 10x10 and _usingMinWidth is set.
    /// </summary>
    public SizeF GetPreferredSize()
    {
      SizeF canvasSizeOfString;
      if(Text.Length != 0)
      {
        // With a host control, the text is measured with that control's font metrics; without one,
        // a generic measurement is used.
        if(_host.Control != null)
        {
          FontMetrics fm = new FontMetrics(_host.Control) {UseGdiOnSwf = true};
          canvasSizeOfString = fm.MeasureString(Text, _host.Font);
          fm.Dispose();
        }
        else
          canvasSizeOfString = Graphics.MeasureStringWithNonspecificGraphics(Text, _host.Font);
      }
      else
        canvasSizeOfString = new SizeF();

      canvasSizeOfString.Width += ( Padding.Left + Padding.Right );
      canvasSizeOfString.Height += ( Padding.Top + Padding.Bottom );

      if(Image != null)
      {
        canvasSizeOfString.Width += _imageSize.Width;
        if(Text.Length != 0)
          canvasSizeOfString.Width += PADDING_BETWEEN_IMAGE_AND_TEXT;

        // Height needs to accommodate the image plus padding.
        var newHeight = ( _imageSize.Height + Padding.Top + Padding.Bottom );
        if(canvasSizeOfString.Height < newHeight)
          canvasSizeOfString.Height = newHeight;
      }

      // Humans find it easier to press on rectangles if they have integer widths and heights.
      // This also makes the blur effect drawn by the shadow control nicer looking.
      canvasSizeOfString.Width = (float) System.Math.Ceiling( canvasSizeOfString.Width );
      canvasSizeOfString.Height = (float) System.Math.Ceiling( canvasSizeOfString.Height );
      // _usingMinWidth records whether the width was raised to the minimum; ImageBounds reads it
      // to centre an image on a button with no text.
      if(canvasSizeOfString.Width < MIN_WIDTH)
      {
        _usingMinWidth = true;
        canvasSizeOfString.Width = MIN_WIDTH;
      }
      else
        _usingMinWidth = false;

      if(canvasSizeOfString.Height < MIN_HEIGHT)
        canvasSizeOfString.Height = MIN_HEIGHT;

      return canvasSizeOfString;
    }
    #endregion

    #region Internal Events
    /// <summary>
    /// Entry points the host calls to feed mouse input and painting into the button; each forwards
    /// to the matching protected handler.
    /// </summary>
    internal void ProcessMouseLeave(EventArgs args)
    {
      OnMouseLeave(args);
    }

    internal void ProcessMouseMove(WorldMouseEventArgs args)
    {
      OnMouseMove(args);
    }

    internal void ProcessMouseDown(WorldMouseEventArgs args)
    {
      OnMouseDown(args);
    }

    internal void ProcessMouseUp(WorldMouseEventArgs args)
    {
      OnMouseUp(args);
    }

    internal void ProcessPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
    {
      OnPaint(graphics);
    }
    #endregion
    #endregion

    #region Private Implementation
    #region Events
    /// <summary>
    /// Hover and press flags notify the host only when they actually change, so mouse moves within
    /// the button do not request a repaint each time.
    /// </summary>
    public bool MouseOverButton
    {
      get { return _mouseOverButton; }
      set
      {
        if(value != MouseOverButton)
        {
          _mouseOverButton = value;
          _host.MarkButtonBoundsDirty();
        }
      }
    }

    public bool MouseDownOnButton
    {
      get { return _mouseDownOnButton; }
      set
      {
        if(value != MouseDownOnButton)
        {
          _mouseDownOnButton = value;
          _host.MarkButtonBoundsDirty();
        }
      }
    }

    public bool MouseOverAndDownOnButton
    {
      get { return MouseOverButton && MouseDownOnButton; }
    }

    protected void OnMouseLeave( EventArgs args )
    {
      MouseOverButton = false;
    }

    /// <summary>
    /// Hover is recomputed from a hit test on every move, so leaving the bounds clears it even
    /// without a leave event.
    /// </summary>
    protected void OnMouseMove( WorldMouseEventArgs args )
    {
      if(Bounds.Contains(args.Location))
        MouseOverButton = true;
      else
        MouseOverButton = false;
    }

    protected void OnMouseDown( WorldMouseEventArgs args )
    {
      // Only the left button counts; other buttons leave the press state unchanged.
      if(MouseButton.Left == args.Button)
        MouseDownOnButton = true;
    }

    protected void OnMouseUp( WorldMouseEventArgs args )
    {
      if(MouseButton.Left == args.Button)
      {
        // Nothing is raised when the mouse goes up outside the button.
        if(Bounds.Contains(args.Location))
          OnClick(new EventArgs());
        // Cleared after the click is raised, whether or not the release was inside the bounds.
        MouseDownOnButton = false;
      }
    }

    protected virtual void OnClick( EventArgs args )
    {
      // Enabled is also false for hidden buttons, so neither disabled nor hidden buttons reach the
      // host.
      if(Enabled)
        _host.OnButtonClick(args);
    }
    #endregion

    #region Painting
    /// <summary>
    /// Draws in layers: the body fill, the border for the raised style, the image and text without
    /// antialiasing, and then, while enabled, a translucent hover or press overlay on top of all of
    /// them. Flat buttons use square rectangles throughout; raised ones use rounded rectangles with
    /// a 3-pixel corner radius.
    /// </summary>
    protected void OnPaint( Graphics graphics )
    {
      // Start of button drawing
      Rectangle bounds = Rectangle.Round(Bounds);
      // Returns before touching the graphics state when the rounded bounds are empty, as for a
      // hidden button.
      if(bounds.Width <= 0 || bounds.Height <= 0)
        return;

      graphics.Antialiasing = true;

      int cornerRadius = 3;

      if(_flatStyle)
      {
        Brush fillBrush = new SolidBrush(Color);
        graphics.FillRectangle(fillBrush, bounds);
        fillBrush.Dispose(); fillBrush = null;
      }
      else
      {
        // Fill the button.
        var hsl = HSLColor.FromRGBColor(Color);
        // The raised style blends diagonally from a slightly lighter to a slightly darker shade of
        // Color. Example: the default grey 229 has a luminance of about 0.898, giving a highlight
        // at 0.943 and a shadow at 0.808; the highlight is capped at 1.
        var lHighlight = hsl.Luminance * 1.05;
        var highlightColor = new HSLColor(hsl.Hue, hsl.Saturation, lHighlight > 1 ? 1 : lHighlight ).ToRGBColor();
        var shadowColor = new HSLColor(hsl.Hue, hsl.Saturation, hsl.Luminance * 0.9).ToRGBColor();

        Brush fillBrush =
          new LinearGradientBrush(
            bounds.Location, 
            new PointF(bounds.Right, bounds.Bottom), 
            highlightColor, shadowColor);

        graphics.FillRoundedRectangle(fillBrush, bounds, cornerRadius);
        fillBrush.Dispose(); fillBrush = null;
      }


      if(!_flatStyle)
      {
        // Draw the borders.
        Pen borderPen = new Pen(new Color(180, 180, 180));
        graphics.DrawRoundedRectangle(borderPen, bounds, cornerRadius);
        borderPen.Dispose(); borderPen = null;
      }

      // Drawing Image
      graphics.Antialiasing = false;
      if(Image != null)
        DrawImage(graphics);

      // Draw the text
      DrawText(graphics);

      if(Enabled)
      {
        // If the mouse is over button or down on button, highlight with alpha blend
        if(MouseOverAndDownOnButton || MouseOverButton)
        {
          // Pressed while hovered darkens with black at alpha 20; hovered only lightens with white
          // at alpha 50.
          Color highlightColor;
          if(MouseOverAndDownOnButton)
            highlightColor = new Color(0, 0, 0, 20);
          else
            highlightColor = new Color(255, 255, 255, 50);

          SolidBrush selectionBrush;
          if(_flatStyle)
          {
            // Flat buttons also get a dark grey outline on hover, since no border is drawn for
            // them otherwise.
            graphics.DrawRectangle(Pens.DarkGray, bounds);
            selectionBrush = new SolidBrush(highlightColor);
            graphics.FillRectangle(selectionBrush, bounds);
            selectionBrush.Dispose(); selectionBrush = null;
          }
          else
          {
            selectionBrush = new SolidBrush(highlightColor);
            graphics.FillRoundedRectangle(selectionBrush, bounds, cornerRadius);
            selectionBrush.Dispose(); selectionBrush = null;
          }
        }
      }
      // End of button drawing
    }
    #endregion

    #region Private Implementation Details
    private Padding Padding { get { return _padding; } }

    /// <summary>
    /// Image rectangle in the host's coordinates: centred horizontally when the width was raised to
    /// the minimum and there is no text, otherwise placed after the left padding; always centred
    /// vertically and truncated to whole pixels. Example: a 10-pixel minimum-width button at X 0
    /// with a 6x6 image puts the image at X 2. Reading Bounds first runs GetPreferredSize for a
    /// visible button, so _usingMinWidth is current when it is tested.
    /// </summary>
    private Rectangle ImageBounds
    {
      get
      {
        RectangleF bounds = Bounds;
        float X;
        if(_usingMinWidth && string.IsNullOrEmpty(Text))
          X = bounds.X + (bounds.Width - _imageSize.Width)/2;
        else
          X = bounds.X + Padding.Left;

        float Y = bounds.Y + (bounds.Height - _imageSize.Height)/2;
        return new Rectangle((int) X, (int) Y, 
          _imageSize.Width, _imageSize.Height);
      }
    }

    private RectangleF TextBounds
    {
      get
      {
        RectangleF bounds = Bounds;
        RectangleF textBounds;
        // Without an image the text gets the whole button and is centred in it by DrawText. With
        // one, the text box starts 4 pixels right of the image and is centred vertically, using
        // the generic measurement rather than the host control's font metrics.
        if(Image == null)
          textBounds = Bounds;
        else
        {
          RectangleF imgBounds = (RectangleF) ImageBounds;
          SizeF textSize = Graphics.MeasureStringWithNonspecificGraphics(Text, _host.Font);
          var X = imgBounds.Right + PADDING_BETWEEN_IMAGE_AND_TEXT;
          var Y = bounds.Top + ( bounds.Height - textSize.Height )/ 2;
          textBounds = new RectangleF(X, Y, textSize.Width, textSize.Height);
        }
        return textBounds;
      }
    }
    #endregion

    #region Image Related Methods
    /// <summary>
    /// Caches the image size so layout does not read Image.Size on every measure; an empty size
    /// stands for no image.
    /// </summary>
    private void CacheImageSize()
    {
      if(_image == null)
        _imageSize = Melmedex.UI.Toolkit.Drawing.Size.Empty;
      else
        _imageSize = Image.Size;
    }

    private void DrawImage(Graphics graphics)
    {
      // Disabled buttons draw their image in grayscale. Argument and disposed-object exceptions
      // from drawing are logged at debug level and the image is skipped, so the text and overlay
      // still paint; any other exception propagates.
      Rectangle bounds = ForceIntegerDrawingForImage ? Rectangle.Truncate(ImageBounds) : ImageBounds;
      try
      {
        if(Enabled)
          graphics.DrawImage(Image, bounds);
        else
          graphics.DrawImageInGrayScale(Image, bounds);
      }
      catch(Exception ex)
      {
        // ArgumentException is thrown by DrawImage if bounds are too small.
        // ObjectDisposedException is tolerated as well.
        if(ex is ArgumentException || ex is ObjectDisposedException)
          LogService.Debug("BasicButton.DrawImage failed. Exception:{0}", ex.ToString());
        else
          throw;
      }
    }
    #endregion

    private void DrawText(Graphics graphics)
    {
      // Black text when enabled, dark grey when disabled or hidden, centred both ways inside
      // TextBounds; the pen and format are disposed after drawing.
      Color textColor = Enabled ? Utilities.Palette.Black : Utilities.Palette.DarkGray;
      Pen foreBrush = new Pen(textColor);
      StringFormat centered = new StringFormat();
      centered.HorizontalAlignment = StringAlignment.Center;
      centered.VerticalAlignment = StringAlignment.Center;

      graphics.DrawText(foreBrush, _host.Font, TextBounds, centered, Text);

      centered.Dispose();centered = null;
      foreBrush.Dispose(); foreBrush = null;
    }
    #endregion

    #region Members
    /// <summary>
    /// The minimum size applied by GetPreferredSize, and the gap between image and text that is
    /// used both for sizing and for placing the text.
    /// </summary>
    const int MIN_WIDTH = 10;
    const int MIN_HEIGHT = 10;
    const int PADDING_BETWEEN_IMAGE_AND_TEXT = 4;
    IBasicButtonHost _host;
    string _text;
    Image _image;
    bool _visible = true;
    bool _enabled;
    Size _imageSize;
    Color _color;
    bool _usingMinWidth;
    bool _forceIntegerDrawingForImage;
    bool _flatStyle;
    Padding _padding;
    bool _mouseOverButton;
    bool _mouseDownOnButton;
    #endregion
  }
}
