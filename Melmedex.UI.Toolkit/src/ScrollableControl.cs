using System;
using System.Threading;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities.Sdk;


namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
  /// <summary>
  /// Represents a control that supports scrolling.
  /// </summary>
  [Published]
  abstract public class ScrollableControl : UserControl
  {
    #region Fields

    private Size _portholeSize;
    private SizeF _derivedCtrlSize;

    private VScrollBar _vScrollBar;
    private bool _vScrollVisible;
    private bool _vScrollEnabled;
    private bool _vScrollingAllowed;

    private HScrollBar _hScrollBar;
    private bool _hScrollVisible;
    private bool _hScrollEnabled;
    private bool _hScrollingAllowed;
    
    private Padding _scrollBarPadding;

    private MouseWheelBehavior _mouseWheelBehavior;

    private Matrix _matrix;
    private WorldConverter _worldConverter;

    private float _minZoomFactor;
    private float _maxZoomFactor;

    private Point _lastTrackedPtWhilePanning;

    private Padding _autoScrollPadding;
    private Timer _autoScrollTimer;
    private AutoScrollDirection _autoScrollDirection;

    private const int SCROLLBAR_WIDTH = 16;

    #endregion
    
    #region Events
    /// <summary>
    /// Occurs when the user scrolls.
    /// </summary>
    [Published]
    public event ScrollableControlScrollEventDelegate Scroll;

    /// <summary>
    /// Occurs when the user scrolls, after the scroll bars update and redraw
    /// themselves.
    /// </summary>
    [Published]
    public event ScrollableControlScrolledEventDelegate Scrolled;

    /// <summary>
    /// Occurs when the zoom factor changes.
    /// </summary>
    [Published]
    public event ZoomedEventDelegate Zoomed;

    /// <summary>
    /// A PortholeSizeChanged event is raised when PortholeSize is changed.
    /// </summary>
    [Published]
    public event SizeChangedEventDelegate PortholeSizeChanged;

    /// <summary>
    /// Allows notification when the preferred size of the control has changed.
    /// </summary>
    [Published]
    public event EventHandler PreferredSizeChanged;
    #endregion

    #region Constructors
    /// <summary>
    /// Instantiate a ScrollableControl.
    /// </summary>
    [Published]
    public ScrollableControl()
    {
      _matrix = new Matrix();
      _worldConverter = new WorldConverter(this, _matrix);

      _minZoomFactor = 0.5f;
      _maxZoomFactor = 2.0f;

      _vScrollBar = new VScrollBar();
      _hScrollBar = new HScrollBar();

      _vScrollBar.ValueChanged += new ScrollBarValueChangedEventDelegate(_vScrollBar_ValueChanged);
      _hScrollBar.ValueChanged += new ScrollBarValueChangedEventDelegate(_hScrollBar_ValueChanged);

      _vScrollBar.Scroll += new ScrollBarScrollEventDelegate(_vScrollBar_Scroll);
      _hScrollBar.Scroll += new ScrollBarScrollEventDelegate(_hScrollBar_Scroll);

      _vScrollingAllowed = true;
      _hScrollingAllowed = true;

      _vScrollBar.Cursor = _hScrollBar.Cursor = Cursors.Default;
      // Both bars are children of this control and stay hidden until the content outgrows the
      // porthole.
      _vScrollBar.Parent = this;
      _vScrollBar.Visible = false;

      _hScrollBar.Parent = this;
      _hScrollBar.Visible = false;

      //Scrolling with the wheel scrolls vertically by default.
      _mouseWheelBehavior = MouseWheelBehavior.ScrollVertically;

      // The timer is created idle; OnDragMove starts it and sets its interval.
      _autoScrollTimer = new Timer();
      _autoScrollPadding = new Padding(10, 15, 10, 15);
      _autoScrollTimer.Tick += AutoScrollTimerTick;
    }
    #endregion

    #region Published Methods
    /// <summary>
    /// Releases the resources used by the ScrollableControl.
    /// </summary>
    [Published]
    public override void Dispose()
    {
      // The scroll bars are owned here and are released before the base control.
      _vScrollBar.Dispose();
      _hScrollBar.Dispose();

      base.Dispose();
    }
    #endregion

    #region Published Properties
    /// <summary>
    /// Gets a value indicating whether the horizontal scroll bar is visible.
    /// </summary>
    [Published]
    public bool IsHorizontalScrollBarVisible
    {
      get
      {
        return _hScrollVisible;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the vertical scroll bar is visible.
    /// </summary>
    [Published]
    public bool IsVerticalScrollBarVisible
    {
      get
      {
        return _vScrollVisible;
      }
    }

    /// <summary>
    /// Gets or sets the value of the horizontal scroll bar.
    /// </summary>
    [Published]
    public int HorizontalScrollBarValue
    {
      get
      {
        return _hScrollBar.Value;
      }
      set
      {
        _hScrollBar.Value = value;
      }
    }

    /// <summary>
    /// Gets or sets the value of the vertical scroll bar.
    /// </summary>
    [Published]
    public int VerticalScrollBarValue
    {
      get
      {
        return _vScrollBar.Value;
      }
      set
      {
        _vScrollBar.Value = value;
      }
    }

    /// <summary>
    /// Gets the maximum value of the horizontal scroll bar.
    /// </summary>
    [Published]
    public int HorizontalScrollBarMaximum
    {
      get
      {
        return _hScrollBar.Maximum;
      }
    }

    /// <summary>
    /// Gets the minimum value of the horizontal scroll bar.
    /// </summary>
    public int HorizontalScrollBarMinimum
    {
      get
      {
        return _hScrollBar.Minimum;
      }
    }

    /// <summary>
    /// Gets the maximum value of the vertical scroll bar.
    /// </summary>
    [Published]
    public int VerticalScrollBarMaximum
    {
      get
      {
        return _vScrollBar.Maximum;
      }
    }

    /// <summary>
    /// Gets the minimum value of the vertical scroll bar.
    /// </summary>
    public int VerticalScrollBarMinimum
    {
      get
      {
        return _vScrollBar.Minimum;
      }
    }
    
    /// <summary>
    /// Gets or sets the ScrollBarPadding property.
    /// </summary>
    [Published]
    public Padding ScrollBarPadding
    {
        get
        {
            return _scrollBarPadding;
        }
        set
        {
            // Bars are repositioned only when the padding actually changes.
            if (value != ScrollBarPadding)
            {
                _scrollBarPadding = value;
                CalculateScrollBarBounds();
            }
        }
    }
    
    /// <summary>
    /// Zooms out by decreasing the size of the ScrollableControl.
    /// </summary>
    /// <param name="delta">A <see cref="System.Double"/> that specifies by how much to zoom.</param>
    [Published]
    public void ZoomOut(double delta)
    {
      // Dividing shrinks the step as delta grows; e.g. delta 1 gives 0.95 and delta 2 gives 0.475,
      // before the clamp in Zoom.
      const double DefaultDelta = 0.95;
      double zoomFactor = DefaultDelta / delta;
      Zoom(zoomFactor);
    }
    
    /// <summary>
    /// Performs a zoom in operation by increasing the size of the ScrollableControl.
    /// </summary>
    /// <param name="delta">A <see cref="System.Double"/> that specifies by how much to zoom.</param>
    [Published]
    public void ZoomIn(double delta)
    {
      // The reciprocal of 0.95, so ZoomIn(1) undoes ZoomOut(1); delta 1 gives about 1.0526 and
      // delta 2 about 2.105.
      const double DefaultDelta = 1.0 / 0.95;
      double zoomFactor = DefaultDelta * delta;
      Zoom(zoomFactor);
    }
  
    /// <summary>
    /// Zooms, without changing the current viewable center point.
    /// </summary>
    /// <param name="factor">A <see cref="System.Double"/> that specifies by how much to zoom.</param>
    [Published]
    public void Zoom(double factor)
    {
      /* A neat property is preserved here:
        - Suppose the current viewable portion is A, and we then BoxZoom in on the portion B.
        -  B should be seen in full in the porthole, and the center point of B should be the 
           center point of A.
        - Then suppose we Zoom in (or out) by some factor, F.  Then B is zoomed in (or out) by the same factor,
           and the resulting, visible box (in world coordinate terms) is F*B, in world space.
      */
      BeginUpdate();

      // Capture the world point under the porthole centre before scaling, so the same point can be
      // centred again afterwards.
      PointF oldCenterPt_WorldCoord = WorldConverter.TransformToWorldPoint(_portholeSize.Width / 2.0f, _portholeSize.Height / 2.0f);

      //Get a copy of the matrix elements (for use below).
      float[] elements = Matrix.Elements;

      // Element 0 is the current x scale. Clamp the step so the resulting scale stays within
      // [MinimumZoomFactor, MaximumZoomFactor]; e.g. scale 1.8, factor 1.5, max 2.0 gives factor
      // 2.0 / 1.8 ≈ 1.11.
      float newZoomFactor = elements[0] * (float)factor;
      if (newZoomFactor < MinimumZoomFactor)
      {
        factor = MinimumZoomFactor / elements[0];
      }
      if (newZoomFactor > MaximumZoomFactor)
      {
        factor = MaximumZoomFactor / elements[0];
      }

      // Both axes use the same factor, so the aspect ratio never changes here.
      Matrix.Scale((float)factor, (float)factor);

      // Run twice: showing one bar shrinks the porthole, which can make the other bar necessary;
      // the second pass picks that up.
      CheckScrollBars();
      CheckScrollBars();

      // Centre only after the scroll bars are rechecked, because the scroll values it sets are
      // bounded by the new maximums.
      CenterOnToWorldPt(oldCenterPt_WorldCoord);

      Invalidate();

      // The event reports the step actually applied (after clamping), not the resulting total
      // zoom.
      OnZoomed(new ZoomedEventArgs((float)factor, (float)factor));

      EndUpdate();
    }
    
    /// <summary>
    /// Zooms into the box specified, centered in the middle of box.
    /// </summary>
    /// <remarks>
    /// Will keep the aspect ratio as if <paramref name="box"/> is specified in world coordinates.
    /// </remarks>
    /// <param name="box">A RectangleF that specifies the area to zoom into.</param>
    [Published]
    public void BoxZoom(RectangleF box)
    {
      BoxZoom(box, true);
    }
    
    /// <summary>
    /// Zooms into the box specified, filling in the center with the middle of box.
    /// </summary>
    /// <param name="box">A RectangleF that specifies the area to zoom into.</param>
    /// <param name="boxIsInClientCoordinates">If true, box is specified in ClientCoordinates. If false, it is in world coordinates.</param>
    [Published]
    public void BoxZoom(RectangleF box, bool boxIsInClientCoordinates)
    {
      RectangleF worldBox;
      if (boxIsInClientCoordinates)
      {
        worldBox = WorldConverter.TransformToWorldRect(box);
      }
      else
      {
        worldBox = box;
      }

      Size portholeSize = PortholeSize;
      int portholeWidth = portholeSize.Width;
      int portholeHeight = portholeSize.Height;

      PointF minPoint = WorldConverter.TransformToWorldPoint(0.0f, 0.0f);
      PointF maxPoint = WorldConverter.TransformToWorldPoint(portholeWidth, portholeHeight);

      SizeF portholeSize_worldCoord = new SizeF(maxPoint.X - minPoint.X, maxPoint.Y - minPoint.Y);

      // Each ratio is the zoom step at which the box spans that axis of the porthole exactly.
      float xZoomFactor = portholeSize_worldCoord.Width / worldBox.Width;
      float yZoomFactor = portholeSize_worldCoord.Height / worldBox.Height;

      // Batch both the zoom and the re-centring into one update.
      BeginUpdate();
      // Take the smaller ratio so the whole box fits; e.g. a porthole of 200x100 world units and a
      // box of 50x50 give 4 and 2, so Zoom(2) is used.
      if (xZoomFactor > yZoomFactor)
      {
        Zoom(yZoomFactor);
      }
      else
      {
        Zoom(xZoomFactor);
      }

      CenterOnToWorldPt(worldBox.CenterPoint);
      EndUpdate();
    }

    /// <summary>
    /// Zooms so that all the data in the visible world space fills the entire porthole area.
    /// </summary>
    [Published]
    public void ZoomToFit()
    {
      Size size = Size;
      int width = size.Width;
      int height = size.Height;

      PointF minPoint = WorldConverter.TransformToWorldPoint(0.0f, 0.0f);
      PointF maxPoint = WorldConverter.TransformToWorldPoint(width, height);

      SizeF windowSize_worldCoord = new SizeF(maxPoint.X - minPoint.X, maxPoint.Y - minPoint.Y);

      // Same rule as BoxZoom, applied to the whole derived content against the control's full
      // Size.
      float xZoomFactor = windowSize_worldCoord.Width / _derivedCtrlSize.Width;
      float yZoomFactor = windowSize_worldCoord.Height / _derivedCtrlSize.Height;

      // The smaller ratio keeps the whole content visible on both axes.
      if (xZoomFactor > yZoomFactor)
      {
        Zoom(yZoomFactor);
      }
      else
      {
        Zoom(xZoomFactor);
      }
    }
    #endregion

    #region Protected Properties
    /// <summary>
    /// Gets the Matrix of the ScrollableControl.
    /// </summary>
    protected Matrix Matrix
    {
      get
      {
        return _matrix;
      }
    }

    /// <summary>
    /// Gets the WorldConverter of the ScrollableControl.
    /// </summary>
    protected WorldConverter WorldConverter
    {
      get
      {
        return _worldConverter;
      }
    }

    /// <summary>
    /// Gets the size of the porthole.
    /// </summary>
    [Published]
    protected Size PortholeSize
    {
      get
      {
        return _portholeSize;
      }
    }

    /// <summary>
    /// Sets the size of the derived <see cref="ScrollableControl"/>, in world-space.
    /// </summary>
    [Published]
    protected Size DerivedControlSize
    {
      set
      {
        // Run twice for the same reason as in Zoom: showing one bar can require the other.
        if ((SizeF)value != _derivedCtrlSize)
        {
          _derivedCtrlSize = (SizeF)value;

          CheckScrollBars();
          CheckScrollBars();
        }
      }
    }

    /// <summary>
    /// Returns the size of the derived <see cref="ScrollableControl"/> in client coordinates.
    /// </summary>
    protected SizeF DerivedCtrlSize_ClientCoord
    {
      get
      {
        return WorldConverter.TransformFromWorldSize(_derivedCtrlSize);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the ScrollableControl allows for vertical scrolling.
    /// </summary>
    [Published]
    protected bool AllowVerticalScrolling
    {
      get
      {
        return _vScrollingAllowed;
      }
      set
      {
        if (value != AllowVerticalScrolling)
        {
          _vScrollingAllowed = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the ScrollableControl allows for horizontal scrolling.
    /// </summary>
    [Published]
    protected bool AllowHorizontalScrolling
    {
      get
      {
        return _hScrollingAllowed;
      }
      set
      {
        if (value != AllowHorizontalScrolling)
        {
          _hScrollingAllowed = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets the current zoom factor.
    /// </summary>
    public float CurrentZoomFactor
    {
      get
      {
        // Only the x scale is reported; Zoom always scales both axes equally.
        return Matrix.Elements[0];
      }
    }

    /// <summary>
    /// Gets or sets the minimum zoom factor.
    /// </summary>
    [Published]
    protected float MinimumZoomFactor
    {
      get
      {
        return _minZoomFactor;
      }
      set
      {
        // The setter ensures Maximum stays at least 0.01 above Minimum. The recursive set stops
        // because after the adjustment the two no longer cross.
        if (value != MinimumZoomFactor)
        {
          _minZoomFactor = value;

          if (MaximumZoomFactor < MinimumZoomFactor)
          {
            //Add a small delta to just make it larger (so x max <> x min).
            MaximumZoomFactor = MinimumZoomFactor + 0.01f;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the maximum zoom factor.
    /// </summary>
    [Published]
    protected float MaximumZoomFactor
    {
      get
      {
        return _maxZoomFactor;
      }
      set
      {
        // Mirrors the Minimum setter, keeping Minimum 0.01 below Maximum.
        if (value != MaximumZoomFactor)
        {
          _maxZoomFactor = value;

          if (MinimumZoomFactor > MaximumZoomFactor)
          {
            //Add a small delta to just make it larger (so x max <> x min).
            MinimumZoomFactor = MaximumZoomFactor - 0.01f;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a Padding that defines a buffer area used to trigger autoscrolling when
    /// dragging.
    /// </summary>
    [Published]
    protected Padding AutoScrollPadding
    {
      get
      {
        return _autoScrollPadding;
      }
      set
      {
        _autoScrollPadding = value;
      }
    }

    /// <summary>
    /// Gets or sets the current mouse wheel behavior.
    /// </summary>
    [Published]
    protected MouseWheelBehavior CurrentMouseWheelBehavior
    {
      get
      {
        return _mouseWheelBehavior;
      }
      set
      {
        if (value != CurrentMouseWheelBehavior)
        {
          _mouseWheelBehavior = value;
        }
      }
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Returns a value indicating whether the point specified by the point
    /// parameter is in the porthole.
    /// </summary>
    /// <param name="point">The Point to check containment for.</param>
    /// <returns>True if the point in the porthole, false otherwise.</returns>
    [Published]    
    protected bool IsPointInPorthole(Point point)
    {
      // Only the right and bottom limits are compared; points left of or above the origin also
      // return true.
      if(point.X < PortholeSize.Width)
      {
        if(point.Y < PortholeSize.Height)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Returns the vertical scrolling change (from the mouse wheel) for
    /// the specified delta.
    /// </summary>
    /// <remarks>
    /// This is a virtual method so that subclasses can override this behavior.
    /// </remarks>
    /// <param name="delta">The delta value.</param>
    /// <returns>The new scroll bar value that results.</returns>
    protected virtual int GetMouseWheelVerticalScrollChange(int delta)
    {
      // delta / 120 is integer division, so wheel deltas under one notch give no scroll; one notch
      // forward (120) with SmallChange 5 gives -20.
      return (int)Math.Round((decimal)(-_vScrollBar.SmallChange * (delta / 120) * 4), MidpointRounding.ToEven);
    }
    #endregion

    #region Protected Virtual Methods
    /// <summary>
    /// Checks the scroll bar and optionally updates them so that the derived
    /// control can be fully seen in the porthole.
    /// </summary>
    [Published]
    protected virtual void CheckScrollBars()
    {
      CalculatePorthole();

      if (CheckVScrollBar() | CheckHScrollBar())
      {
        SetScrollbarVisibilities();
        CalculatePorthole();
      }

      //Now the porthole is updated with the placement and existence of the scrollbars.
      //We know the derived controls are good - they were either just updated or no
      //new calculation was necessary.
      if (_vScrollVisible || _hScrollVisible)
      {
        CleanUpScrollBars();
      }
    }
    #endregion

    #region Protected (Non-Virtual) Methods
    /// <summary>
    /// Raises the <see cref="SizeChanged"/> event and performs any additional
    /// tasks required when the size of the control changes.
    /// </summary>
    /// <param name="args">The SizeChangedEventArgs for this event.</param>
    [Published]
    protected override void OnSizeChanged(SizeChangedEventArgs args)
    {
      base.OnSizeChanged(args);

      // Bar positions depend on Bounds, so they are placed before visibility and the porthole are
      // recomputed.
      CalculateScrollBarBounds();
      CheckScrollBars();
    }

    /// <summary>
    /// Overridden to set the transform of the Graphics object when painting.
    /// </summary>
    /// <param name="args">The PaintEventArgs for this event.</param>
    [Published]
    protected override void OnPaint(PaintEventArgs args)
    {
      base.OnPaint(args);

      // Derived painting after this point draws in world coordinates through the current zoom and
      // scroll matrix.
      args.Graphics.Transform = Matrix;
    }

    /// <summary>
    /// Fills in the intersection of the scrollbars (if both scrollbars are visible),
    /// to not allow 'see-through'.
    /// </summary>
    /// <param name="args">The PaintEventArgs for this event.</param>
    [Published]
    protected void FillScrollBarIntersection(PaintEventArgs args)
    {
      if (_hScrollVisible == false)
        return;
      if (_vScrollVisible == false)
        return;
      
      SolidBrush brush = new SolidBrush(Theme.ControlColor);
      Rectangle intersectionRect = new Rectangle(_vScrollBar.Location.X, _hScrollBar.Location.Y, SCROLLBAR_WIDTH, SCROLLBAR_WIDTH);
      // The Graphics transform is set to Matrix in OnPaint, so the client rectangle has to be
      // expressed in world coordinates to land on the corner.
      intersectionRect = WorldConverter.TransformToWorldRect(intersectionRect);

      args.Graphics.FillRectangle(brush, intersectionRect);
      brush.Dispose();
    }

    /// <summary>
    /// Raises the <see cref="MouseWheel"/> event and performs any additional
    /// tasks required when the mouse wheel is rotated over the ScrollableControl.
    /// </summary>
    /// <param name="args">The MouseEventArgs for this event.</param>
    [Published]
    protected override void OnMouseWheel(MouseEventArgs args)
    {
      base.OnMouseWheel(args);

      MouseWheelBehavior behavior = CurrentMouseWheelBehavior;
      switch (behavior)
      {
        case MouseWheelBehavior.ScrollVertically:
          // Wheel scrolling is ignored when there is no vertical bar to move.
          if (_vScrollVisible)
          {
            int change = GetMouseWheelVerticalScrollChange(args.Delta);
            int value = _vScrollBar.Value + change;

            _vScrollBar.Value = value;
          }
          break;

        case MouseWheelBehavior.Zoom:
          // Floating-point division here, so partial notches still zoom; -240 becomes ZoomOut(2).
          double delta = args.Delta / 120.0;

          if (delta < 0.0)
          {
            ZoomOut(Math.Abs(delta));
          }
          else if (delta > 0.0)
          {
            ZoomIn(delta);
          }
          break;

        default:
          // MouseWheelBehavior.None
          // Not handled.
          break;
      }
    }

    /// <summary>
    /// Raises the <see cref="MouseDown"/> event and performs any additional
    /// tasks required when a mouse button is pressed down.
    /// </summary>
    /// <param name="args">The MouseEventArgs for this event.</param>
    [Published]
    protected override void OnMouseDown(MouseEventArgs args)
    {
      const Keys panKey = Keys.Control;

      // Record the start point of a Ctrl plus left-button drag; OnMouseMove measures from it.
      if (args.Button == MouseButton.Left && ((int)args.Modifiers & (int)panKey) != 0)
      {
        _lastTrackedPtWhilePanning = args.Location;
      }

      base.OnMouseDown(args);
    }

    /// <summary>
    /// Raises the <see cref="MouseMove"/> event and performs any additional
    /// tasks required when the mouse moves.
    /// </summary>
    /// <param name="args">The MouseEventArgs for this event.</param>
    [Published]
    protected override void OnMouseMove(MouseEventArgs args)
    {
      const Keys panKey = Keys.Control;

      // Subtract the mouse movement so the content follows the cursor. The stored point is updated
      // each move, so every delta is incremental.
      if (args.Button == MouseButton.Left && ((int)args.Modifiers & (int)panKey) != 0)
      {
        float deltaX = args.Location.X - _lastTrackedPtWhilePanning.X;
        float deltaY = args.Location.Y - _lastTrackedPtWhilePanning.Y;

        if (IsHorizontalScrollBarVisible)
        {
          HorizontalScrollBarValue -= (int)deltaX;
        }

        if (IsVerticalScrollBarVisible)
        {
          VerticalScrollBarValue -= (int)deltaY;
        }

        _lastTrackedPtWhilePanning = args.Location;
      }

      base.OnMouseMove(args);
    }

    /// <summary>
    /// Raises the <see cref="DragLeave"/> event and performs any additional
    /// tasks required when the mouse pointer leaves the control while a drag-and-drop
    /// operation is occurring.
    /// </summary>
    /// <param name="args">The DragEventArgs for this event.</param>
    protected override void OnDragLeave(EventArgs args)
    {
      base.OnDragLeave(args);

      // A drag that leaves or drops must stop the timer, or scrolling would continue without a
      // drag in progress.
      _autoScrollTimer.Stop();
    }

    /// <summary>
    /// Raises the <see cref="DragDrop"/> event and performs any additional
    /// tasks required when a drag-and-drop operation is completed.
    /// </summary>
    /// <param name="args">The DragEventArgs for this event.</param>
    protected override void OnDragDrop(DragEventArgs args)
    {
      base.OnDragDrop(args);

      _autoScrollTimer.Stop();
    }

    /// <summary>
    /// Raises the <see cref="DragMove"/> event and performs any additional
    /// tasks required when a drag-and-drop operation is occuring.
    /// </summary>
    /// <param name="args">The DragEventArgs for this event.</param>
    protected override void OnDragMove(DragEventArgs args)
    {
      base.OnDragMove(args);

      PointF clientPt = (PointF)PointToClient(args.GlobalLocation);

      _autoScrollDirection = AutoScrollDirection.NotSet;
      // Auto-scroll only along axes whose bar is visible. Within an axis, up and down (or left and
      // right) are exclusive.
      if (_vScrollVisible)
      {
        if (clientPt.Y < AutoScrollPadding.Top)
        {
          _autoScrollDirection |= AutoScrollDirection.Up;
        }
        else if (clientPt.Y > PortholeSize.Height - AutoScrollPadding.Bottom)
        {
          _autoScrollDirection |= AutoScrollDirection.Down;
        }
      }

      if (_hScrollVisible)
      {
        if (clientPt.X < AutoScrollPadding.Left)
        {
          _autoScrollDirection |= AutoScrollDirection.Left;
        }
        else if (clientPt.X > PortholeSize.Width - AutoScrollPadding.Right)
        {
          _autoScrollDirection |= AutoScrollDirection.Right;
        }
      }


      //Bump up the speed so dragged info appears more responsive
      _autoScrollTimer.Interval = 10;

      // Leaving the edge bands stops the timer; any band keeps it ticking every 10 ms.
      if (_autoScrollDirection == AutoScrollDirection.NotSet)
      {
        _autoScrollTimer.Stop();
        return;
      }

      _autoScrollTimer.Start();
    }

    /// <summary>
    /// Raises the <see cref="Scroll"/> event.
    /// </summary>
    /// <param name="args">The ScrollableControlScrollEventArgs for this event.</param>
    [Published]
    protected virtual void OnScroll(ScrollableControlScrollEventArgs args)
    {
      if (Scroll != null)
      {
        Scroll(this, args);
      }
    }

    /// <summary>
    /// Raises the <see cref="Scrolled"/> event.
    /// </summary>
    /// <param name="args">The ScrollableControlScrolledEventArgs for this event.</param>
    [Published]
    protected virtual void OnScrolled(ScrollableControlScrolledEventArgs args)
    {
      if (Scrolled != null)
      {
        Scrolled(this, args);
      }
    }

    /// <summary>
    /// Raises the <see cref="Zoomed"/> event.
    /// </summary>
    /// <param name="args">The ZoomedEventArgs for this event.</param>
    [Published]
    protected virtual void OnZoomed(ZoomedEventArgs args)
    {
      if (Zoomed != null)
      {
        Zoomed(this, args);
      }
    }

    /// <summary>
    /// Raises the <see cref="PortholeSizeChanged"/> event.
    /// </summary>
    /// <param name="args">The SizeChangedEventArgs for this event.</param>
    [Published]
    protected virtual void OnPortholeSizeChanged(SizeChangedEventArgs args)
    {
      if (PortholeSizeChanged != null)
      {
        PortholeSizeChanged(this, args);
      }
    }

    /// <summary>
    /// Raises the <see cref="PreferredSizeChanged"/> event.
    /// </summary>
    /// <param name="args">The EventArgs for this event.</param>
    [Published]
    protected virtual void OnPreferredSizeChanged(EventArgs args)
    {
      if (PreferredSizeChanged != null)
      {
        PreferredSizeChanged(this, args);
      }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Returns true only when visibility flips, which tells CheckScrollBars to relayout. A bar
    /// appears only if scrolling is allowed, but it is hidden whenever the content fits.
    /// </summary>
    private bool CheckVScrollBar()
    {
      int vDelta = (int)DerivedCtrlSize_ClientCoord.Height - _portholeSize.Height;
      if (vDelta > 0 && !_vScrollVisible && _vScrollingAllowed)
      {
        _vScrollVisible = true;
        return true;
      }

      if (vDelta <= 0 && _vScrollVisible)
      {
        _vScrollVisible = false;
        //reset vertical scroll bar to 0
        _vScrollBar.Value = _vScrollBar.Minimum;
        return true;
      }

      return false;
    }

    private bool CheckHScrollBar()
    {
      int hDelta = (int)DerivedCtrlSize_ClientCoord.Width - _portholeSize.Width;
      if (hDelta > 0 && !_hScrollVisible && _hScrollingAllowed)
      {
        _hScrollVisible = true;
        return true;
      }

      if (hDelta <= 0 && _hScrollVisible)
      {
        _hScrollVisible = false;
        //reset horizontal scroll bar to 0
        _hScrollBar.Value = _hScrollBar.Minimum;
        return true;
      }

      return false;
    }

    private void SetScrollBarMaximums()
    {
      if (_vScrollVisible)
      {
        SetVScrollBarMaximum();
      }
      if (_hScrollVisible)
      {
        SetHScrollBarMaximum();
      }
    }

    /// <summary>
    /// The scroll range is the content height in client pixels, and one page is the porthole
    /// height.
    /// </summary>
    private void SetVScrollBarMaximum()
    {
      int porthHeight = _portholeSize.Height;
      int derivedHeight = (int)DerivedCtrlSize_ClientCoord.Height;

      //don't go negative; bad things happen
      if (porthHeight < 0)
      {
        porthHeight = 0;
      }

      _vScrollBar.SmallChange = 5;
      _vScrollBar.LargeChange = porthHeight;
      _vScrollBar.Maximum = derivedHeight;
      
      //protect against the user reducing the size of control.
      if (_vScrollBar.Value > _vScrollBar.Maximum)
      {
        _vScrollBar.Value = _vScrollBar.Maximum;
      }
      // The highest useful value is Maximum - LargeChange + 1; e.g. content 500 and porthole 200
      // give 301, so the last page ends exactly at the content edge.
      if(_vScrollBar.Maximum - _vScrollBar.LargeChange + 1 < _vScrollBar.Value)
      {
        _vScrollBar.Value = _vScrollBar.Maximum - _vScrollBar.LargeChange + 1;
      }

      // _vScrollEnabled mirrors Enabled so the bar is only touched when the state actually flips.
      // It is disabled while the porthole is taller than the content.
      if (porthHeight > derivedHeight && _vScrollEnabled)
      {
        _vScrollBar.Enabled = false;
        _vScrollEnabled = false;
      }
      else if (porthHeight <= derivedHeight && !_vScrollEnabled)
      {
        _vScrollBar.Enabled = true;
        _vScrollEnabled = true;
      }
    }

    private void SetHScrollBarMaximum()
    {
      // The horizontal maximum is one pixel less than the content width, unlike the vertical one.
      const int margin = 1;

      int porthWidth = _portholeSize.Width;
      int derivedWidth = (int)(DerivedCtrlSize_ClientCoord.Width - margin);

      //don't go negative; bad things happen
      if (porthWidth < 0)
      {
        porthWidth = 0;
      }

      _hScrollBar.SmallChange = 5;
      _hScrollBar.LargeChange = porthWidth;
      _hScrollBar.Maximum = derivedWidth;

      //protect against the user reducing the size of control.
      if (_hScrollBar.Value > _hScrollBar.Maximum)
      {
        _hScrollBar.Value = _hScrollBar.Maximum;
      }
      if (_hScrollBar.Maximum - _hScrollBar.LargeChange + 1 < _hScrollBar.Value)
      {
        _hScrollBar.Value = _hScrollBar.Maximum - _hScrollBar.LargeChange + 1;
      }

      if (porthWidth > derivedWidth && _hScrollEnabled)
      {
        _hScrollBar.Enabled = false;
        _hScrollEnabled = false;
      }
      else if (porthWidth <= derivedWidth && !_hScrollEnabled)
      {
        _hScrollBar.Enabled = true;
        _hScrollEnabled = true;
      }
    }

    /// <summary>
    /// The bars are brought to the front so they draw over the derived control's content.
    /// </summary>
    private void SetScrollbarVisibilities()
    {
      if (_vScrollVisible && _hScrollVisible)
      {
        _vScrollBar.Visible = true;
        _hScrollBar.Visible = true;

        _vScrollBar.BringToFront();
        _hScrollBar.BringToFront();
      }
      else
      {
        if (_vScrollVisible)
        {
          _vScrollBar.Visible = true;
          _hScrollBar.Visible = false;

          _vScrollBar.BringToFront();
        }
        else if (_hScrollVisible)
        {
          _vScrollBar.Visible = false;
          _hScrollBar.Visible = true;

          _hScrollBar.BringToFront();
        }
        else
        {
          _vScrollBar.Visible = false;
          _hScrollBar.Visible = false;
        }
      }
    }

    private void CalculateScrollBarBounds()
    {
      const int scrollBarWidth = 16;

      _vScrollBar.Location = new Point(Bounds.Width - scrollBarWidth - ScrollBarPadding.Right, ScrollBarPadding.Top);
      _hScrollBar.Location = new Point(ScrollBarPadding.Left, Bounds.Height - scrollBarWidth - ScrollBarPadding.Bottom);

      // When both bars are visible, each stops where the other begins, leaving the corner square
      // that FillScrollBarIntersection paints.
      if (_vScrollVisible && _hScrollVisible)
      {
        _vScrollBar.Size = new Size(scrollBarWidth, _hScrollBar.Location.Y - _vScrollBar.Location.Y);
        _hScrollBar.Size = new Size(_vScrollBar.Location.X - _hScrollBar.Location.X, scrollBarWidth);
      }
      else
      {
        if (_vScrollVisible)
        {
          _vScrollBar.Size = new Size(scrollBarWidth, Bounds.Height - (ScrollBarPadding.Top + ScrollBarPadding.Bottom));
        }
        else if (_hScrollVisible)
        {
          _hScrollBar.Size = new Size(Bounds.Width - (ScrollBarPadding.Left + ScrollBarPadding.Right), scrollBarWidth);
        }
      }
    }

    private void CalculatePorthole()
    {
      const int scrollBarWidth = 16;

      int widthMargin = 0;
      if (_vScrollVisible)
      {
        widthMargin = scrollBarWidth;
      }
      int heightMargin = 0;
      if (_hScrollVisible)
      {
        heightMargin = scrollBarWidth;
      }

      // Each visible bar takes its width from one side only, so the width drops by widthMargin,
      // e.g. 16 pixels for a 16-pixel bar.
      Size size = new Size(Bounds.Width - widthMargin, Bounds.Height - heightMargin);
      // Raise the event and repaint only when the size actually differs.
      if (size != _portholeSize)
      {
        _portholeSize = size;
        RaisePortholeSizeChanged();
        Invalidate();
      }
    }

    /// <summary>
    /// Centres the porthole on a world point by setting the scroll bar values directly.
    /// </summary>
    private void CenterOnToWorldPt(PointF centerPt_WorldCoord)
    {
      //Get the matrix elements
      float[] elements = Matrix.Elements;

      //Compute the new matrix (it must be preserved), 
      Matrix newMatrixWithoutOffsets = new Matrix(elements[0], elements[1],
                                                  elements[2], elements[3],
                                                 0.0f, 0.0f);

      //Now we temporarily change the WorldConverter member to this new matrix.
      //We do this because the derived classes have access to the protected WorldConverter member.
      //But we don't want to change the matrix that might've been just recorded (yuck!).
      WorldConverter wc = new WorldConverter(this, newMatrixWithoutOffsets);

      // With the offsets stripped, this client coordinate equals the scroll offset at which the
      // point sits at the porthole's left or top edge.
      PointF centerPt_NoOffsets_ClientCoord = wc.TransformFromWorldPoint(centerPt_WorldCoord);

      if (IsHorizontalScrollBarVisible)
      {
        // Subtract half the porthole so the point lands in the middle; e.g. client x 800 and
        // porthole width 300 give a value of 650.
        HorizontalScrollBarValue = (int)Math.Round(centerPt_NoOffsets_ClientCoord.X - PortholeSize.Width / 2.0f, 0);
      }
      if (IsVerticalScrollBarVisible)
      {
        VerticalScrollBarValue = (int)Math.Round(centerPt_NoOffsets_ClientCoord.Y - PortholeSize.Height / 2.0f, 0);
      }
    }

    /// <summary>
    /// Runs CleanUpScrollBars on the control's thread.
    /// </summary>
    private void CleanUpCaller()
    {
      ThreadStart threadStart = CleanUpScrollBars;
      Invoke(threadStart, null);
    }

    private void CleanUpScrollBars()
    {
      CalculateScrollBarBounds();
      SetScrollBarMaximums();
    }

    private void _vScrollBar_ValueChanged(object sender, ScrollBarValueChangedEventArgs args)
    {
      SetTranslation();
      RaiseOnScrolled();
      Invalidate();
    }

    private void _hScrollBar_ValueChanged(object sender, ScrollBarValueChangedEventArgs args)
    {
      SetTranslation();
      RaiseOnScrolled();
      Invalidate();
    }

    private void _hScrollBar_Scroll(object sender, ScrollBarScrollEventArgs args)
    {
      RaiseOnScroll(false, args);
    }

    private void _vScrollBar_Scroll(object sender, ScrollBarScrollEventArgs args)
    {
      RaiseOnScroll(true, args);
    }

    /// <summary>
    /// Rebuilds the translation from the scroll values alone, so earlier offsets never accumulate.
    /// </summary>
    private void SetTranslation()
    {
      /*
       *This code:  Matrix.Translate(-Matrix.OffsetX / currxZoom, -Matrix.OffsetY / curryZoom);
       *will result in original position always; it combined with the bit of extra code below 
       *aggregate to the correct result regardless of any prior transformations.
       */
      float[] elements = Matrix.Elements;
      float currxZoom = elements[0];
      float curryZoom = elements[3];

      // Translate is applied in the scaled space, so dividing the client offset by the scale
      // cancels the existing offset exactly.
      Matrix.Translate(-Matrix.OffsetX / currxZoom, -Matrix.OffsetY / curryZoom);
      // Applies the scroll offset; e.g. scale 2 and a horizontal value of 100 translate by -50
      // world units, which moves the drawing 100 pixels left.
      Matrix.Translate(-_hScrollBar.Value / currxZoom, -_vScrollBar.Value / curryZoom);
    }

    private void RaiseOnScroll(bool isVertical, ScrollBarScrollEventArgs origArgs)
    {
      ScrollableControlScrollEventArgs args = 
                 new ScrollableControlScrollEventArgs(
                                   isVertical ? ScrollableControlScrollEventArgs.ScrollBar.Vertical : ScrollableControlScrollEventArgs.ScrollBar.Horizontal, 
                                   origArgs.OldValue, 
                                   origArgs.NewValue, 
                                   origArgs.Type);
      // Handlers may change NewValue on the wrapper, and the copy below passes that change back to
      // the scroll bar.
      OnScroll(args);

      //update the event args value with any new value from the custom event.
      origArgs.NewValue = args.NewValue;
    }

    private void RaiseOnScrolled()
    {
      int hValue = _hScrollBar.Value;
      int vValue = _vScrollBar.Value;
      
      // Counts as "at the end" once the visible page reaches Maximum; e.g. Maximum 500 and
      // LargeChange 200 are true from value 300.
      bool isHScrolledAllTheWayToRight = (_hScrollBar.Maximum - _hScrollBar.LargeChange <= _hScrollBar.Value);
      bool isVScrolledAllTheWayToBottom = (_vScrollBar.Maximum - _vScrollBar.LargeChange <= _vScrollBar.Value);

      ScrollableControlScrolledEventArgs args = new ScrollableControlScrolledEventArgs(hValue, vValue, isHScrolledAllTheWayToRight, isVScrolledAllTheWayToBottom);
      OnScrolled(args);
    }

    private void RaisePortholeSizeChanged()
    {
      SizeChangedEventArgs args = new SizeChangedEventArgs(_portholeSize.Width, _portholeSize.Height);
      
      OnPortholeSizeChanged(args);
    }

    private delegate void AutoScrollTimerTickDelegate(object sender, EventArgs e);

    private void AutoScrollTimerTick(object sender, EventArgs e)
    {
      // Tick may arrive off the UI thread, so the call is re-issued on the control's thread before
      // any scroll bar is touched.
      if (InvokeRequired)
      {
        AutoScrollTimerTickDelegate del = new AutoScrollTimerTickDelegate(AutoScrollTimerTick);
        Invoke(del, new object[] { sender, e });
      }
      else
      {
        if ((_autoScrollDirection & AutoScrollDirection.Down) != 0)
        {
          //auto scroll down
          int value = VerticalScrollBarValue + _vScrollBar.SmallChange;
          int max = _vScrollBar.Maximum - _vScrollBar.LargeChange + 1;
          if (value > max)
          {
            value = max;
          }
          _vScrollBar.Value = value;
        }
        else if ((_autoScrollDirection & AutoScrollDirection.Up) != 0)
        {
          //auto scroll up
          int value = VerticalScrollBarValue - _vScrollBar.SmallChange;
          int min = _vScrollBar.Minimum;
          if (value < min)
          {
            value = min;
          }
          _vScrollBar.Value = value;
        }

        if ((_autoScrollDirection & AutoScrollDirection.Right) != 0)
        {
          //auto scroll right
          int value = HorizontalScrollBarValue + _hScrollBar.SmallChange;
          int max = _hScrollBar.Maximum - _hScrollBar.LargeChange + 1;
          if (value > max)
          {
            value = max;
          }
          _hScrollBar.Value = value;
        }
        else if ((_autoScrollDirection & AutoScrollDirection.Left) != 0)
        {
          //auto scroll left
          int value = HorizontalScrollBarValue - _hScrollBar.SmallChange;
          int min = _hScrollBar.Minimum;
          if (value < min)
          {
            value = min;
          }
          _hScrollBar.Value = value;
        }
      }
    }

    [Flags]
    private enum AutoScrollDirection
    {
      NotSet = 0,
      Left = 0x00000001,
      /// <summary>
      /// Bit flags, so one horizontal and one vertical direction can be combined.
      /// </summary>
      Right = 0x00000002,
      Up = 0x00000004,
      Down = 0x00000008
    }
    #endregion
    
    #region Published Nested Types
    /// <summary>
    /// Defines different behaviors on mouse wheel actions that a <see cref="ScrollableControl"/> can represent.
    /// </summary>
    [Published]
    public enum MouseWheelBehavior
    {
      /// <summary>
      /// The control will vertically scroll on a wheel action.
      /// </summary>
      [Published]
      ScrollVertically = 0,

      /// <summary>
      /// The control will zoom on a wheel action.
      /// </summary>
      [Published]
      Zoom = 1,

      /// <summary>
      /// The control will not respond to a wheel action.
      /// </summary>
      [Published]
      None = 2
    }
    #endregion
  }
}
