namespace Melmedex.UI.Toolkit.SWF
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Interfaces;
    using Melmedex.UI.Toolkit.Interfaces.Drawing;
    using WinFormDD = System.Windows.Forms.DragDropEffects;
    using WinFormHEV = System.Windows.Forms.HelpEventArgs;
    using WinFormKey = System.Windows.Forms.Keys;
    using WinFormKEV = System.Windows.Forms.KeyEventArgs;
    using WinFormKPEV = System.Windows.Forms.KeyPressEventArgs;
    using WinFormMEV = System.Windows.Forms.MouseEventArgs;
    using WinFormPEV = System.Windows.Forms.PaintEventArgs;
    using WinFormPopEV = System.Windows.Forms.PopupEventArgs;
    using WinFormToolTip = System.Windows.Forms.ToolTip;

    using IIControl = Melmedex.UI.Toolkit.Interfaces.IControl;
    using EventArgs = Melmedex.UI.Toolkit.EventArgs;

    /// <summary>
    /// Defines a rectangular window for the controls.
    /// </summary>
    public abstract class Control : IControl, IDisposable, ITag
    {
        /// <summary>
        /// This object is retrieved and set using the Tag property.
        /// </summary>
        private object _tag;

        private bool _ownerDrawn = false;
        private string _toolTipText;
        private WinFormToolTip _toolTip;
        private string _whatsThisText;
        protected ControlCollection _controlCollection;
        private PointF? _previousDragPoint;
        private int _previousDragModifierKeys;

        private const int GWL_STYLE = -16;
        private const int WS_VISIBLE = 0x10000000;
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLong(IntPtr window, int index);

        /// <summary>
        /// Releases all resources used by the System.Windows.Forms.Control.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Associated Windows Forms Control.
        /// </summary>
        internal abstract System.Windows.Forms.Control InternalSWFControl { get; }

        /// <summary>
        /// ControlCallback object used to send event messages to the application.
        /// The callback object is created by the application used in the Initialize call.
        /// </summary>
        /// <remarks>Should not be initialized until the InitializeControl method is called.</remarks>
        protected abstract IControlCallback ControlCallbackObj { get; }

        public Control()
        {
        }

        #region public properties.
        /// <summary>
        /// Gets or sets the object that contains data about the System.Windows.Forms.Control.
        /// </summary>
        public object Tag
        {
            set { _tag = value; }
            get { return _tag; }
        }

        /// <summary>
        /// Gets the window handle that the control is bound to.
        /// </summary>
        /// <value></value>
        /// <returns>A System.IntPtr that represents the handle of the control. The default is System.IntPtr.Zero.</returns>
        public IntPtr Handle
        {
            get { return InternalSWFControl.Handle; }
        }

        /// <summary>
        /// Gets a value indicating whether the caller must call an invoke method when
        /// making method calls to the control because the caller is on a different thread
        /// than the one the control was created on.
        /// </summary>
        public bool InvokeRequired
        {
            get { return InternalSWFControl.InvokeRequired; }
        }

        /// <summary>
        /// Gets or sets the parent control.
        /// </summary>
        /// <value></value>
        /// <returns>A System.Windows.Forms.Control that represents the parent or container
        /// control of the control.</returns>
        /// <remarks>This value can be null if the control belongs to the stand alone group.</remarks>
        public virtual IControl Parent
        {
            set
            {
                if (value == null)
                {
                    InternalSWFControl.Parent = null;
                }
                else
                {
                    // Only this toolkit's Control can serve as a parent, because the native
                    // control is reached through it. Any other IControl implementation throws.
                    // Null detaches the control.
                    Control control = value as Control;
                    if (control == null)
                    {
                        throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
                    }
                    InternalSWFControl.Parent = control.InternalSWFControl;
                }
            }

            get
            {
                // The native parent may be a plain Windows Forms control with no wrapper, so the
                // search climbs until it finds a tagged ancestor. It returns null if none has one.
                return FindClosestToolkitWrapperAssociatedWithControl_SearchParents(InternalSWFControl.Parent);
            }
        }

        /// <summary>
        /// Gets or sets whether the control is owner drawn.  Enabling this will require the
        /// application to provide the OnPaint functionality.
        /// </summary>
        public bool OwnerDrawn
        {
            set { _ownerDrawn = value; }
            get { return _ownerDrawn; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can respond to user interaction.
        /// </summary>
        /// <value></value>
        /// <returns><c>true</c> if the control can respond to user interaction; otherwise, <c>false</c>.
        /// The default is <c>true</c>.</returns>
        public virtual bool Enabled
        {
            set { InternalSWFControl.Enabled = value; }
            get { return InternalSWFControl.Enabled; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control and all its child
        /// controls are displayed.
        /// </summary>
        /// <value></value>
        /// <returns><c>true</c> if the control is displayed; otherwise, <c>false</c>.
        ///  The default is <c>true</c>.</returns>
        public virtual bool Visible
        {
            set { InternalSWFControl.Visible = value; }
            get { return InternalSWFControl.Visible; }
        }

        /// <summary>
        /// Gets a value indicating whether the the control is explicitly visible.
        /// </summary>
        /// <remarks>This doesn't take into account the Visible state of the parent.
        /// </remarks>
        public bool ExplicitVisible
        {
            get
            {
                // An uncreated control is reported as not visible. Checking Created first avoids
                // creating the native window as a side effect of reading Handle.
                if (InternalSWFControl.Created == false)
                {
                    return false;
                }

                // Reading Handle on a created control does not create a new window. This check
                // covers a zero handle or a control disposed between the two reads.
                IntPtr handle = InternalSWFControl.Handle;
                if (handle == IntPtr.Zero ||
                    InternalSWFControl.IsDisposed == true)
                {
                        return false;
                }

                // This reads the window's own WS_VISIBLE style bit rather than Control.Visible,
                // which is false whenever an ancestor is hidden. Example: a child shown inside a
                // hidden form returns true here.
                return (Melmedex.UI.Toolkit.SWF.Control.GetWindowLong(handle, GWL_STYLE) & WS_VISIBLE) != 0;
           }
        }
        
        /// <summary>
        /// Gets or sets the cursor that is displayed when the
        /// mouse pointer is over the control.
        /// </summary>
        /// <value></value>
        /// <returns>A System.Windows.Forms.Cursor that represents the cursor to display
        /// when the mouse pointer is over the control.</returns>
        public ICursor Cursor
        {
            set
            {
                if (value == null)
                {
                    InternalSWFControl.Cursor = null;
                }
                else
                {
                    // Null clears the cursor. A cursor from another implementation throws because
                    // its native object cannot be reached.
                    Cursor cursor = value as Cursor;
                    if (cursor == null)
                    {
                        throw new System.ArgumentException("Type mismatch. Incorrect Cursor type.");
                    }
                    InternalSWFControl.Cursor = cursor.InternalObject;
                }
            }
            get
            {
                System.Windows.Forms.Cursor cursor = InternalSWFControl.Cursor;
                if (cursor == null)
                {
                    return null;
                }
                // A wrapper kept in the native cursor's Tag is reused, so repeated reads return
                // the same object. Otherwise a new wrapper is created on each read.
                Cursor controlCursor = cursor.Tag as Cursor;
                if (controlCursor != null)
                {
                    return controlCursor;
                }
                return new Cursor(cursor);
            }
        }
        /// <summary>
        /// Gets or set the collection of controls defined for the control.
        /// </summary>
        /// <value></value>
        /// <returns>A System.Windows.Forms.Control.ControlCollection representing the
        /// control collection assigned to the control.</returns>
        public IControlCollection Controls
        {
            get
            {
                if (_controlCollection == null)
                {
                    // Created lazily, once. A subclass may replace it beforehand through
                    // SetControlCollection.
                    _controlCollection = new ControlCollection(InternalSWFControl.Controls);
                }
                return _controlCollection;
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        /// <value></value>
        /// <returns>The System.Drawing.Font to apply to the text displayed by the control.
        /// The default is the value of the System.Windows.Forms.Control.DefaultFont property.</returns>
        public IFont Font
        {
            set
            {
                // Unlike Parent and Cursor, null is not accepted here. It fails the type check and
                // throws ArgumentException.
                Melmedex.UI.Toolkit.SD.Font f = value as Melmedex.UI.Toolkit.SD.Font;
                if (f == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
                }
                InternalSWFControl.Font = f.InternalObject;
            }
            get
            {
                // Each read returns a new wrapper, so two reads are not reference-equal.
                return new Melmedex.UI.Toolkit.SD.Font(InternalSWFControl.Font);
            }
        }

        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        /// <value></value>
        /// <returns>The background Melmedex.Utilities.Color for the control.</returns>
        public Melmedex.Utilities.Color BackColor
        {
            set
            {
                // FromArgb throws if any component lies outside 0–255.
                InternalSWFControl.BackColor = System.Drawing.Color.FromArgb(
                    (int)(value.Alpha),
                    (int)(value.Red), (int)(value.Green), (int)(value.Blue));
            }
            get
            {
                System.Drawing.Color color = InternalSWFControl.BackColor;
                // The wrapper constructor takes R, G, B, A in that order, while FromArgb takes
                // alpha first.
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        /// <value></value>
        /// <returns>The foreground Melmedex.Utilities.Color.
        /// The default is the value of the GlobalSettings.ControlText property.</returns>
        public Melmedex.Utilities.Color ForeColor
        {
            set
            {
                InternalSWFControl.ForeColor = System.Drawing.Color.FromArgb(
                    (int)(value.Alpha),
                    (int)(value.Red), (int)(value.Green), (int)(value.Blue));
            }
            get
            {
                System.Drawing.Color color = InternalSWFControl.ForeColor;
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control has input focus.
        /// </summary>
        /// <value></value>
        /// <returns>true if the control has focus; otherwise, false.</returns>
        public bool Focused
        {
            get { return InternalSWFControl.Focused; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can accept data that the
        /// user drags onto it.
        /// </summary>
        /// <value></value>
        /// <returns><c>true</c> if drag-and-drop operations are allowed in the control;
        ///  otherwise, <c>false</c>. The default is <c>false</c>.</returns>
        public bool AllowDrop
        {
            set { InternalSWFControl.AllowDrop = value; }
            get { return InternalSWFControl.AllowDrop; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control has captured the mouse.
        /// </summary>
        /// <remarks>This property should be wrapped in a try/finally when used.</remarks>    
        public bool CaptureMouse
        {
            set
            {
                InternalSWFControl.Capture = value;
            }
            get
            {
                return InternalSWFControl.Capture;
            }
        }

        /// <summary>
        /// Gets or sets the width of the control.
        /// </summary>
        /// <value></value>
        /// <returns>The width of the control, in pixels.</returns>
        public int Width
        {
            set { InternalSWFControl.Width = value; }
            get { return InternalSWFControl.Width; }
        }

        /// <summary>
        /// Gets or sets the height of the control.
        /// </summary>
        /// <value></value>
        /// <returns>The height of the control, in pixels.</returns>
        public int Height
        {
            set { InternalSWFControl.Height = value; }
            get { return InternalSWFControl.Height; }
        }

        /// <summary>
        /// Gets or sets the size of the control.
        /// </summary>
        /// <value></value>
        /// <returns>The size of the control.</returns>
        /// <remarks>Note: This only affects the width and height measurement
        /// which doesn't affect the decorators.
        /// </remarks>    
        public Size Size
        {
            set
            {
                InternalSWFControl.Size = SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(InternalSWFControl.Size);
            }
        }

        /// <summary>
        /// Gets or sets the left position of the control.
        /// </summary>
        /// <value></value>
        /// <returns>The x-coordinate of the location for the control.</returns>
        public virtual int Left
        {
            set
            {
                InternalSWFControl.Left = value;
            }
            get
            {
                return InternalSWFControl.Left;
            }
        }

        /// <summary>
        /// Gets or sets the top position of the control.
        /// </summary>
        /// <value></value>
        /// <returns>The y-coordinate of the location for the control.</returns>
        public virtual int Top
        {
            set
            {
                InternalSWFControl.Top = value;
            }
            get
            {
                return InternalSWFControl.Top;
            }
        }

        /// <summary>
        /// Gets or sets the position of the control.
        /// </summary>
        /// <value></value>
        /// <returns>Position of the control.</returns>
        public virtual Point Location
        {
            set
            {
                InternalSWFControl.Location = SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenPoint(value);
            }
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDPoint(InternalSWFControl.Location);
            }
        }

        /// <summary>
        /// Gets or sets a Rectangle that represents the bounds of the control, which
        ///  is used to set the size and location of the control.
        /// </summary>
        /// <value></value>
        /// <returns>A Rectangle that represents the bounds of the control.</returns>
        public virtual Rectangle Bounds
        {
            set
            {
                InternalSWFControl.Bounds = 
                    SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenRectangle(value);
            }
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDRectangle(InternalSWFControl.Bounds);
            }
        }

        /// <summary>
        /// Gets or sets the space between controls.
        /// </summary>
        public Padding Margins
        {
            set
            {
                InternalSWFControl.Margin = UtilityFunctions.MiscFunctions.ConvertMelvirenPadding(value);
            }
            get
            {
                return UtilityFunctions.MiscFunctions.ConvertSWFPadding(InternalSWFControl.Margin);
            }
        }

        /// <summary>
        /// The spacing within controls
        /// </summary>
        public Padding Padding
        {
            set
            {
                InternalSWFControl.Padding = UtilityFunctions.MiscFunctions.ConvertMelvirenPadding(value);
            }
            get
            {
                return UtilityFunctions.MiscFunctions.ConvertSWFPadding(InternalSWFControl.Padding);
            }
        }

        /// <summary>
        /// Gets the size of the text display range of the control if used in the control's
        /// current font.
        /// </summary>
        /// <value></value>
        /// <returns>An System.Drawing.Size that indicates the line height and line width,
        /// in pixels, of the text display area of the control.</returns>
        public Size PreferredSize
        {
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(
                        InternalSWFControl.PreferredSize);
            }
        }

        /// <summary>
        /// Gets or sets the minimum size a control can be resized to.
        /// </summary>
        /// <value></value>
        /// <returns>The height and width of a rectangle, in pixels.</returns>
        public Size MinimumSize
        {
            set
            {
                InternalSWFControl.MinimumSize =
                    SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(
                    InternalSWFControl.MinimumSize);
            }
        }

        /// <summary>
        /// Gets or sets the maximum size a control can be resized to.
        /// </summary>
        /// <value></value>
        /// <returns>The height and width of a rectangle, in pixels.</returns>
        public Size MaximumSize
        {
            set
            {
                InternalSWFControl.MaximumSize =
                    SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(
                    InternalSWFControl.MaximumSize);
            }
        }

        /// <summary>
        /// Gets or set the name of the control.
        /// </summary>
        /// <value></value>
        /// <overrides></overrides>
        /// <returns>The name of the control.</returns>
        public string Name
        {
            set { InternalSWFControl.Name = value; }
            get { return InternalSWFControl.Name; }
        }      
        
        /// <summary>
        /// Sets the text to associated with the tool tip.
        /// </summary>
        /// <returns>The tool tip text the control.</returns>
        public string ToolTipText
        {
            set
            {
                // Setting the same text again does nothing, which avoids rebuilding the tooltip
                // needlessly.
                if (_toolTipText != value)
                {
                    _toolTipText = value;

                    // The tooltip is rebuilt from scratch on every text change. An empty or null
                    // text still registers a placeholder, so the Popup event keeps firing and
                    // OnToolTip can cancel it there.
                    _toolTip.RemoveAll();

                    if (String.IsNullOrEmpty(_toolTipText))
                    {
                        _toolTip.SetToolTip(InternalSWFControl, "*");
                    }
                    else
                    {
                        _toolTip.SetToolTip(InternalSWFControl, _toolTipText);
                    }
                }
            }
            get { return _toolTipText; }
        }

        /// <summary>
        /// Gets or set the object that represents the control's WhatsThis text.
        /// </summary>
        /// <value></value>
        /// <overrides></overrides>
        /// <returns>The default help text for the control.</returns>
        public string WhatsThisText
        {
            set {_whatsThisText = value; }
            get { return _whatsThisText; }
        }

        /// <summary>
        /// Gets a value indicating whether the object has been disposed.
        /// </summary>
        /// <value></value>
        /// <returns>true if the control is disposed; otherwise, false. The default is false.</returns>
        public bool IsDisposed
        {
            get { return InternalSWFControl.IsDisposed; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Converts the specified screen coordinates of a point to client coordinates.
        /// </summary>
        /// <param name="point">The point to return the client coordinates for.</param>
        /// <returns>Converted client coordinates point.</returns>
        public Point PointToClient(Point point)
        {
            return SD.UtilityFunctions.DrawingFunctions.ConvertSDPoint(
                InternalSWFControl.PointToClient(SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenPoint(point)));
        }
        
        /// <summary>
        /// Converts the specified client coordinates of a point to screen coordinates.
        /// </summary>
        /// <param name="point">The point to convert to screen coordinates.</param>
        /// <returns>Converted screen coordinates point.</returns>
        public Point PointToGlobal(Point point)
        {
            return SD.UtilityFunctions.DrawingFunctions.ConvertSDPoint(
                InternalSWFControl.PointToScreen(SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenPoint(point)));
        }

        /// <summary>
        /// Set focus on the control.
        /// </summary>
        public virtual void Focus()
        {
            InternalSWFControl.Focus();
         }

        /// <summary>
        /// Attempts to set the focus to the next control.
        /// </summary>
        /// <param name="forward">Indicates whether to process forwards or backwards in the tab order. 
        /// Typically true for processing the Tab key and false for processing Shift+Tab.</param>
        /// <returns>true if the focus was successfully set to the next control; otherwise, false if there is not another control to set focus to.</returns>
        public bool FocusNextControl(bool forward)
        {
            // SelectNextControl searches from this control within its own container's tab order,
            // passing over controls that cannot take the focus, such as this control's own scroll
            // bars. With no candidate, focus is left unchanged and false is returned.
            System.Windows.Forms.Control container = InternalSWFControl.Parent ?? InternalSWFControl;
            return container.SelectNextControl(InternalSWFControl, forward, true, true, false);
        }

        /// <summary>
        /// Moves the control to the back of the z-order.
        /// </summary>
        public void SendToBack()
        {
            InternalSWFControl.SendToBack();
        }

        /// <summary>
        /// Brings the control to the front of the z-order.
        /// </summary>
        public virtual void BringToFront()
        {
            InternalSWFControl.BringToFront();
        }

        /// <summary>
        /// Displays the control to the user.
        /// </summary>
        public virtual void Show()
        {
            InternalSWFControl.Show();
        }

        /// <summary>
        /// Conceals the control from the user.
        /// </summary>
        public virtual void Hide()
        {
            InternalSWFControl.Hide();
        }

        /// <summary>
        /// Used to determine the preferred height for the control given a desired width.
        /// </summary>
        /// <param name="width">The desired display width in pixels.</param>
        /// <returns>The preferred height in pixels.</returns>
        public int GetPreferredHeightForWidth(int width)
        {
            // A height of 1 only acts as the minimal constraint. The width is what drives the
            // measurement.
            return InternalSWFControl.GetPreferredSize(new System.Drawing.Size(width, 1)).Height;
        }

        /// <summary>
        /// Used to determine the preferred with for the control given a desired height.
        /// </summary>
        /// <param name="height">The desired display height in pixels.</param>
        /// <returns>The preferred width in pixels.</returns>
        public int GetPreferredWidthForHeight(int height)
        {
            // A width of 1 only acts as the minimal constraint. The height is what drives the
            // measurement.
            return InternalSWFControl.GetPreferredSize(new System.Drawing.Size(1, height)).Width;
        }

        /// <summary>
        /// Creates the graphics object used in painting the control.
        /// </summary>
        public IGraphics CreateGraphics()
        {
            return new Melmedex.UI.Toolkit.SD.Graphics(InternalSWFControl.CreateGraphics());
        }

        /// <summary>
        /// Invalidates the control surface.
        /// </summary>
        public void Invalidate()
        {
            InternalSWFControl.Invalidate();
        }

        /// <summary>
        /// Invalidates part of the control surface.
        /// </summary>
        /// <param name="rect">The rectangle to invalidate.</param>
        public void Invalidate(Rectangle rect)
        {
            InternalSWFControl.Invalidate(
                    new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height));
        }

        /// <summary>
        /// Update the display, if it needs to be updated.
        /// </summary>
        public void Update()
        {
            InternalSWFControl.Update();
        }

        /// <summary>
        /// Forces the control to invalidate its client area and immediately redraw itself 
        /// and any child controls.
        /// For best results, call the Invalidate method before the Refresh method.
        /// </summary>
        public void Refresh()
        {
            InternalSWFControl.Refresh();
        }

        /// <summary>
        /// Forces the control to invalidate the rectangle region and immediately redraw 
        /// itself and any child controls
        /// </summary>
        /// <param name="rect">The rectangle region to refresh.</param>
        public void Refresh(Rectangle rect)
        {
            // Invalidates only the rectangle and then paints synchronously, unlike Refresh(),
            // which repaints the whole client area.
            Invalidate(rect);
            InternalSWFControl.Update();
        }

        /// <summary>
        /// Starts a drag-and-drop operation.
        /// </summary>
        /// <param name="data">The data to drag.</param>
        /// <param name="allowedEffects">One of the System.Windows.Forms.DragDropEffects values. </param>
        /// <returns>A value from the System.Windows.Forms.DragDropEffects enumeration
        /// that represents the final effect that was performed during the drag-and-drop
        ///  operation.</returns>
        /// <exception cref="Melmedex.UI.Toolkit.InvalidThreadException">
        /// The action was not completed because this method was called from the wrong
        /// thread.  The allowable thread is the UI thread.  which is the same thread the
        /// form was created on.
        /// </exception>
        public DragDropEffects DoDragDrop(IDataObject data, DragDropEffects allowedEffects)
        {
            // The data must be this toolkit's DataObject. Any other IDataObject makes the cast
            // throw InvalidCastException.
            WinFormDD effects = InternalSWFControl.DoDragDrop(((DataObject)data).InternalObject,
                UtilityFunctions.MiscFunctions.ConvertMelvirenDragDropEffects(allowedEffects));

            return UtilityFunctions.MiscFunctions.ConvertSWFDragDropEffects(effects);
        }

        /// <summary>
        /// Invokes the delegate method on the thread the control was created on.
        /// </summary>
        /// <param name="method">The method to execute.</param>
        /// <param name="args">The arguments to the delegate.</param>
        /// <returns>An object that the delegate returns.</returns>
        public object Invoke(Delegate method, object[] args)
        {
            return InternalSWFControl.Invoke(method, args);
        }

        /// <summary>
        /// Runs the delegate asynchronously on the thread on which the control was created.
        /// </summary>
        /// <param name="method">The method to execute.</param>
        /// <param name="args">The arguments to the delegate.</param>
        /// <returns>The AsyncResult for the invoke.</returns>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return InternalSWFControl.BeginInvoke(method, args);
        }

        /// <summary>
        /// Returns the value returned when BeginInvoke was called and ends the asynchronous
        /// operation.
        /// </summary>
        /// <param name="res">The AsyncResult object returned by the BeginInvoke call for
        /// this invoke.</param>
        /// <returns>The return value from the delegate that was invoked, or null if the
        /// delegate has no return value.</returns>
        public object EndInvoke(IAsyncResult res)
        {
            return InternalSWFControl.EndInvoke(res);
        }
        #endregion

        /// <summary>
        /// Used internally to fire the WhatsThis events.
        /// </summary>
        /// <param name="args"></param>
        internal void InternalOnWhatsThis(WhatsThisEventArgs args)
        {
            this.OnWhatsThis(args);
        }

        /// <summary>
        /// Used internally to fire the WhatsThisLinkClicked events.
        /// </summary>
        /// <param name="args"></param>
        internal void InternalOnWhatsThisLinkClicked(WhatsThisLinkClickedEventArgs args)
        {
            this.OnWhatsThisLinkClicked(args);
        }

        /// <summary>
        /// Call this only after InternalSWFControl exists. The ToolTipText setter and OnMouseLeave
        /// use _toolTip, which is created here, so using them before this call throws.
        /// </summary>
        protected void InitializeControl()
        {
            // The Tag back-reference is how the Parent getter, the child search and the collection
            // enumerator map native controls back to their wrappers. Wrappers whose Tag is changed
            // later become invisible to those lookups.
            InternalSWFControl.Tag = this;

            InternalSWFControl.GotFocus += new System.EventHandler(OnGotFocus);
            InternalSWFControl.LostFocus += new System.EventHandler(OnLostFocus);
            InternalSWFControl.VisibleChanged += new System.EventHandler(OnVisibleChanged);
            InternalSWFControl.MouseMove += new System.Windows.Forms.MouseEventHandler(OnMouseMove);
            InternalSWFControl.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
            InternalSWFControl.MouseUp += new System.Windows.Forms.MouseEventHandler(OnMouseUp);
            InternalSWFControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
            InternalSWFControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(OnMouseDoubleClick);
            InternalSWFControl.MouseEnter += new System.EventHandler(OnMouseEnter);
            InternalSWFControl.MouseLeave += new System.EventHandler(OnMouseLeave);
            InternalSWFControl.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            InternalSWFControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPress);
            InternalSWFControl.KeyUp += new System.Windows.Forms.KeyEventHandler(OnKeyUp);
            InternalSWFControl.SizeChanged += new System.EventHandler(OnSizeChanged);
            InternalSWFControl.LocationChanged += new System.EventHandler(OnLocationChanged);
            InternalSWFControl.FontChanged += new System.EventHandler(OnFontChanged);
            InternalSWFControl.ParentChanged += new System.EventHandler(OnParentChanged);
            InternalSWFControl.ControlAdded += new System.Windows.Forms.ControlEventHandler(OnControlAdded);
            InternalSWFControl.ControlRemoved += new System.Windows.Forms.ControlEventHandler(OnControlRemoved);
            InternalSWFControl.DragEnter += new System.Windows.Forms.DragEventHandler(OnDragEnter);
            InternalSWFControl.DragOver += new System.Windows.Forms.DragEventHandler(OnDragMove);
            InternalSWFControl.DragLeave += new System.EventHandler(OnDragLeave);
            InternalSWFControl.DragDrop += new System.Windows.Forms.DragEventHandler(OnDragDrop);
            InternalSWFControl.HelpRequested += new System.Windows.Forms.HelpEventHandler(OnHelpRequested);

            InternalSWFControl.Paint += new System.Windows.Forms.PaintEventHandler(OnPaint);

            _toolTip = new WinFormToolTip();
            _toolTipText = String.Empty;
            // A placeholder tip is registered right away so the Popup event fires for this
            // control. OnToolTip cancels the popup while _toolTipText is empty, so the placeholder
            // is never shown.
            _toolTip.SetToolTip(InternalSWFControl, "*");
            
            _toolTip.Popup += new System.Windows.Forms.PopupEventHandler(OnToolTip);
        }

        protected void SetControlCollection(ControlCollection controlCollection)
        {
            _controlCollection = controlCollection;
        }

        protected virtual void OnGotFocus(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnGotFocus(new EventArgs());
        }

        protected virtual void OnLostFocus(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnLostFocus(new EventArgs());
        }

        protected virtual void OnVisibleChanged(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnVisibleChanged(new EventArgs());
        }

        protected virtual void OnMouseUp(object sender, WinFormMEV e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseUp(UtilityFunctions.MouseFunctions.ConvertSWFMouseEvent(e));
        }

        protected virtual void OnMouseDown(object sender, WinFormMEV e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseDown(UtilityFunctions.MouseFunctions.ConvertSWFMouseEvent(e));
        }

        protected virtual void OnMouseMove(System.Object sender, WinFormMEV e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseMove(UtilityFunctions.MouseFunctions.ConvertSWFMouseEvent(e));
        }

        protected virtual void OnMouseWheel(System.Object sender, WinFormMEV e)
        {
            if (ControlCallbackObj != null)
            {
                if (e is System.Windows.Forms.HandledMouseEventArgs)
                    ((System.Windows.Forms.HandledMouseEventArgs)e).Handled = true;
                ControlCallbackObj.OnMouseWheel(UtilityFunctions.MouseFunctions.ConvertSWFWheelEvent(e));
            }
        }

        protected virtual void OnMouseDoubleClick(object sender, WinFormMEV e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseDoubleClick(UtilityFunctions.MouseFunctions.ConvertSWFMouseEvent(e));
        }

        protected virtual void OnMouseEnter(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseEnter(new EventArgs());
        }

        protected virtual void OnMouseLeave(System.Object sender, System.EventArgs e)
        {
            // Adjust the position of the tooltip if it is open.
            if (_toolTip.Active == true)
            {
                // Turning the tooltip off and on again forces the open tip to close, so it is not
                // left at its old position.
                _toolTip.Active = false;
                _toolTip.Active = true;
            }

            if (ControlCallbackObj != null)
                ControlCallbackObj.OnMouseLeave(new EventArgs());
        }

        protected virtual void OnKeyDown(object sender, WinFormKEV e)
        {
            if (ControlCallbackObj != null)
            {
                KeyEventArgs kevent = new KeyEventArgs(
                    UtilityFunctions.KeyFunctions.ConvertSWFKeysToMelvirenKeys(e.KeyData) );
                ControlCallbackObj.OnKeyDown(kevent);
                // Copying SuppressKeyPress back lets the application stop the KeyPress that would
                // otherwise follow this KeyDown.
                e.SuppressKeyPress = kevent.SuppressKeyPress;
            }
        }

        protected virtual void OnKeyPress(object sender, WinFormKPEV e)
        {
            if (ControlCallbackObj != null)
            {
                KeyPressEventArgs kpevent =
                    new KeyPressEventArgs(e.KeyChar);
                ControlCallbackObj.OnKeyPress(kpevent);
                // Copying Handled back lets the application stop the character from reaching the
                // native control.
                e.Handled = kpevent.Handled;
            }
        }

        protected virtual void OnKeyUp(object sender, WinFormKEV e)
        {
            if (ControlCallbackObj != null)
            {
                KeyEventArgs kevent = new KeyEventArgs(
                    UtilityFunctions.KeyFunctions.ConvertSWFKeysToMelvirenKeys(e.KeyData) );
                ControlCallbackObj.OnKeyUp(kevent);
                e.SuppressKeyPress = kevent.SuppressKeyPress;
            }
        }

        protected virtual void OnSizeChanged(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
            {
                ControlCallbackObj.OnSizeChanged(
                    new SizeChangedEventArgs(
                    InternalSWFControl.Size.Width,
                    InternalSWFControl.Size.Height));
            }
        }

        protected virtual void OnLocationChanged(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
            {
                ControlCallbackObj.OnLocationChanged(
                    new LocationChangedEventArgs(
                    InternalSWFControl.Location.X,
                    InternalSWFControl.Location.Y,
                    InternalSWFControl.Width,
                    InternalSWFControl.Height));
            }
        }

        protected void OnFontChanged(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnFontChanged(new EventArgs());
        }

        protected void OnParentChanged(System.Object sender, System.EventArgs e)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnParentChanged(new EventArgs());
        }

        protected void OnControlAdded(System.Object sender, System.Windows.Forms.ControlEventArgs e)
        {
            if (ControlCallbackObj != null)
            {
                // The native child may be an untagged container, so the first tagged descendant
                // stands for it. A subtree with no wrapper raises no event.
                Control wrapperControl =
                    FindClosestToolkitWrapperAssociatedWithControl_SearchChildren(e.Control);

                // If we can't find it, ignore the event.
                if (wrapperControl == null)
                {
                    return;
                }

                ControlCallbackObj.OnControlAdded(
                    new Melmedex.UI.Toolkit.Interfaces.ControlEventArgs(wrapperControl));
            }
        }

        protected void OnControlRemoved(System.Object sender, System.Windows.Forms.ControlEventArgs e)
        {
            if (ControlCallbackObj != null)
            {
                Control wrapperControl =
                    FindClosestToolkitWrapperAssociatedWithControl_SearchChildren(e.Control);

                // If we can't find it, ignore the event.
                if (wrapperControl == null)
                {
                    return;
                }

                ControlCallbackObj.OnControlRemoved(
                    new Melmedex.UI.Toolkit.Interfaces.ControlEventArgs(wrapperControl));
            }
        }

        protected virtual void OnDragEnter(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (ControlCallbackObj != null)
            {
                Melmedex.UI.Toolkit.Interfaces.DragEventArgs dragEvent =
                    UtilityFunctions.MiscFunctions.ConvertSWFDragEvent(e);
                ControlCallbackObj.OnDragEnter(dragEvent);
                // The application's chosen effect is copied back so the drag cursor and the drop
                // outcome follow it. The converted data object is disposed after the callback, so
                // the callback must not keep a reference to it.
                e.Effect = UtilityFunctions.MiscFunctions.ConvertMelvirenDragDropEffects(dragEvent.Effect);
                dragEvent.Data.Dispose(); // In case the toolkit didn't.
            }
        }

        protected virtual void OnDragMove(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Filters out excess sending of the event.
            if (_previousDragPoint != null)
            {
                // Consecutive DragOver events with the same point and the same key state are
                // dropped, so the callback sees only real moves or modifier changes. The first
                // event after a DragLeave always passes, because DragLeave clears the stored
                // point.
                if (_previousDragPoint.Value.X == e.X    &&
                    _previousDragPoint.Value.Y == e.Y    &&
                    _previousDragModifierKeys  == e.KeyState)
                {
                    return;
                }
            }
            // The point and key state are recorded before the callback check, so filtering works
            // even while no callback is attached.
            _previousDragPoint = new PointF(e.X,e.Y);
            _previousDragModifierKeys = e.KeyState;

            if (ControlCallbackObj != null)
            {
                Melmedex.UI.Toolkit.Interfaces.DragEventArgs dragEvent =
                    UtilityFunctions.MiscFunctions.ConvertSWFDragEvent(e);
                ControlCallbackObj.OnDragMove(dragEvent);
                // The effect is sent only when the event passes the duplicate filter. For a
                // filtered event, the effect the framework already holds is left unchanged.
                e.Effect = UtilityFunctions.MiscFunctions.ConvertMelvirenDragDropEffects(dragEvent.Effect);
                dragEvent.Data.Dispose(); // In case the toolkit didn't.
            }
        }

        protected virtual void OnDragLeave(System.Object sender, System.EventArgs e)
        {
            // Clearing the stored point makes the next drag into this control report its first
            // DragOver even when it lands on the same coordinates as the last one.
            _previousDragPoint = null;
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnDragLeave(new EventArgs());
        }

        protected virtual void OnDragDrop(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (ControlCallbackObj != null)
            {
                Melmedex.UI.Toolkit.Interfaces.DragEventArgs dragEvent =
                    UtilityFunctions.MiscFunctions.ConvertSWFDragEvent(e);
                ControlCallbackObj.OnDragDrop(dragEvent);
                // The final effect set by the callback is returned to the drag source as the
                // result of the drop.
                e.Effect = UtilityFunctions.MiscFunctions.ConvertMelvirenDragDropEffects(dragEvent.Effect);
                dragEvent.Data.Dispose(); // In case the toolkit didn't.
            }
        }

        protected virtual void OnToolTip(System.Object sender, WinFormPopEV e)
        {
            // Give the application the opportunity to cancel the tooltip if they wish.
            if (ControlCallbackObj != null)
            {
                ToolTipEventArgs args = new ToolTipEventArgs(e.Cancel);
                ControlCallbackObj.OnToolTip(args);
                // The callback can both cancel the tooltip and lift a cancellation, because the
                // result is copied back into the popup arguments.
                e.Cancel = args.Cancel;

                // We need to adjust the tooltips size so that it can be wrapped in the screen.
                AdjustToolTipWidth(e);
            }

            // This check runs after the application callback, so an empty text always cancels the
            // popup, even if the callback cleared Cancel.
            if (String.IsNullOrEmpty(_toolTipText))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Adjusts the tooltip so that it can be contained in the current screen.  This is done
        /// by wrapping the tooltip lines.
        /// </summary>
        internal static void AdjustToolTipWidth(WinFormPopEV e)
        {
            // Determine the screen the control is in.
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromControl(e.AssociatedControl);
            // The tooltip is narrowed only when it is at least as wide as the screen's working
            // area. Example: on a working area 1920 wide, a 2000-wide tip becomes 1728 (0.9 ×
            // 1920) and its lines wrap. The height is left as it was.
            if (e.ToolTipSize.Width >= screen.WorkingArea.Width)
            {
                // The width needs adjustment.
                int newWidth = (int)(0.9 * screen.WorkingArea.Width);

                // Its size needs adjustment.
                e.ToolTipSize = new System.Drawing.Size(newWidth, e.ToolTipSize.Height);
            }
        }

        protected virtual void OnWhatsThis(WhatsThisEventArgs args)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnWhatsThis(args);
        }

        protected virtual void OnWhatsThisLinkClicked(WhatsThisLinkClickedEventArgs args)
        {
            if (ControlCallbackObj != null)
                ControlCallbackObj.OnWhatsThisLinkClicked(args);
        }

        protected virtual void OnHelpRequested(object sender, WinFormHEV hlpevent)
        {
            WhatsThisEventArgs args = new WhatsThisEventArgs(false);
            OnWhatsThis(args);

            // The balloon appears only if no WhatsThis handler cancelled it and the control has
            // non-empty WhatsThisText.
            if (!args.Cancel)
            {
                if (WhatsThisText != null && WhatsThisText.Length != 0)
                {
                    // Size is in client pixels of this control, and the anchor point below is
                    // relative to it.
                    Melmedex.UI.Toolkit.Drawing.Size ctlSize = this.Size;

                    // The balloon is anchored horizontally centred, 10 pixels above the bottom
                    // edge, in client coordinates. Example: a 200×50 control gives (100, 40). A
                    // control shorter than 10 pixels gives a negative Y.
                    int ctlCenterX = ctlSize.Width / 2;
                    int ctlBottomY = ctlSize.Height - 10;

                    // Create and show the WhatsThisBalloon
                    Melmedex.UI.Toolkit.SWF.WhatsThis helpBalloon = new WhatsThis();
                    helpBalloon.Show(WhatsThisText, this, new Melmedex.UI.Toolkit.Drawing.Point(ctlCenterX,ctlBottomY));
                }
            }
        }

        protected virtual void OnPaint(object sender, WinFormPEV e)
        {
            if (ControlCallbackObj != null)
            {
                // Paint is forwarded only when OwnerDrawn is set. Otherwise the native control
                // paints itself and the application is not called.
                if (_ownerDrawn)
                {
                    ControlCallbackObj.OnPaint(UtilityFunctions.MiscFunctions.ConvertSWFPaintEventArgs(e));
                }
            }
        }

        /// <summary>
        /// Searched through the winforms control tree, starting with the given control and the initial
        /// one and searching through its children looking for the first one with a non-null tag that is
        /// a toolkit SWF control.  If one can not be found, null is returned.
        /// </summary>
        internal static Control FindClosestToolkitWrapperAssociatedWithControl_SearchChildren(
            System.Windows.Forms.Control winformsControl)
        {
            // If the control is null, return null.
            if (winformsControl == null)
            {
                return null;
            }

            // If the control's tag is a toolkit control, use it.
            Control tag = winformsControl.Tag as Control;
            if (tag != null)
            {
                return tag;
            }

            // Return the first child that has a wrapper.
            foreach (System.Windows.Forms.Control controlChild in winformsControl.Controls)
            {
                Control foundControl = FindClosestToolkitWrapperAssociatedWithControl_SearchChildren(controlChild);
                if (foundControl != null)
                {
                    return foundControl;
                }
            }

            // Nothing with a toolkit wrapper could be found
            return null;
        }

        /// <summary>
        /// Searches through the winforms control tree, starting with the given control and the initial
        /// one and searching through its parents looking for the first one with a non-null tag that is
        /// a toolkit SWF control.  If one can not be found, null is returned.
        /// </summary>
        internal static Control FindClosestToolkitWrapperAssociatedWithControl_SearchParents(
            System.Windows.Forms.Control winformsControl)
        {
            // If the control is null, return null.
            if (winformsControl == null)
            {
                return null;
            }

            // If the control's tag is a toolkit control, use it.
            Control tag = winformsControl.Tag as Control;
            if (tag != null)
            {
                return tag;
            }

            // Search the parent controls.
            if (winformsControl.Parent != null)
            {
                return FindClosestToolkitWrapperAssociatedWithControl_SearchParents(winformsControl.Parent);
            }

            // Nothing with a toolkit wrapper could be found
            return null;
        }



        /// <summary>
        /// Helper class for the Control class which provides the functionality of
        /// the IControlCollection. The methods and property of this interface are fully
        /// documented in the interface.
        /// Adding and removing controls to and from the collection are achieved through
        /// the underlying Windows Forms control collection object.  Listing of controls
        /// is just the Windows Forms control collection with the ones that don't have a control
        /// wrapper object in their Tag removed.
        /// </summary>
        public class ControlCollection : IControlCollection
        {
            #region fields
            System.Windows.Forms.Control.ControlCollection _controlCollection;
            object _tag;
            #endregion

            internal ControlCollection(System.Windows.Forms.Control.ControlCollection controlCollection)
            {
                _controlCollection = controlCollection;
            }
            
            public object Tag
            {
                get { return _tag; }
                set { _tag = value; }
            }

            public int Count
            {
                // Count, indexing and IndexOf all rebuild the filtered list on each call, so each
                // costs a walk of the children and their subtrees. Positions here can differ from
                // positions in the native collection when untagged children are skipped.
                get { return FilteredList.Count; }
            }

            public IControl Owner
            {
                // Null when the owning native control's Tag is not an IControl.
                get { return _controlCollection.Owner.Tag as IControl; }
            }

            public IControl this[int index]
            {
                get { return FilteredList[index]; }
            }

            #region IControlCollection Members

            public void Add(Melmedex.UI.Toolkit.Interfaces.IControl control)
            {
                // Only this toolkit's Control can be added; anything else fails the cast. Dock is
                // reset to None so the added child keeps explicit bounds instead of a previous
                // docking style.
                System.Windows.Forms.Control wc = ((Control)control).InternalSWFControl;
                wc.Dock = System.Windows.Forms.DockStyle.None;
                _controlCollection.Add(wc);
            }

            public void AddRange(IEnumerable<IControl> controls)
            {
                if (controls == null)
                    throw new ArgumentNullException("controls");

                foreach (IControl control in controls)
                    this.Add(control);
            }

            public void Clear()
            {
                _controlCollection.Clear();
            }

            /// <summary>
            /// Determines if the control is contained in the collection.
            /// </summary>
            /// <param name="control">The control to look for.</param>
            /// <returns>true if the control is found; otherwise, false.</returns>
            public bool Contains(Melmedex.UI.Toolkit.Interfaces.IControl control)
            {
                // The check runs against the native collection by the wrapped control, so it can
                // disagree with enumeration when the wrapper was found in a descendant.
                return _controlCollection.Contains(((Control)control).InternalSWFControl);
            }

            /// <summary>
            /// Sets the position of a control within the collection.
            /// </summary>
            /// <param name="child">The control to set position to.</param>
            /// <param name="newIndex">The index within the control collection.</param>
            /// <remarks>The position actually set in the Win Forms collection.</remarks>
            public void SetChildIndex(IControl child, int newIndex)
            {
                // newIndex is a position in the native collection, which also counts untagged
                // children. It is not the filtered index that IndexOf and the indexer use.
                _controlCollection.SetChildIndex(((Control)child).InternalSWFControl, newIndex);
            }

            public int IndexOf(IControl control)
            {
                return FilteredList.IndexOf(control);
            }

            public void Remove(IControl control)
            {
                _controlCollection.Remove(((Control)control).InternalSWFControl);
            }

            public void RemoveAt(int index)
            {
                // The index is read from the filtered list, so it matches the indexer rather than
                // the native order. When the entry was found inside an untagged container, Remove
                // passes a control that is not a direct native child.
                Remove(FilteredList[index]);
            }

            /// <summary>
            /// The controls of the collection that have a toolkit wrapper.
            /// </summary>
            private List<IControl> FilteredList
            {
                get { return new List<IControl>(this); }
            }

            #region IEnumerable<IControl> Members
            public IEnumerator<IControl> GetEnumerator()
            {
                return new ControlTagEnumerator(_controlCollection.GetEnumerator());
            }
            #endregion

            #region IList Members
            /// <summary>
            /// Method not used.   Only the Add method can be used.
            /// </summary>
            void IToolkitList<IControl>.Insert(int index, IControl control)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Method not used.   Only the Add method can be used.
            /// </summary>
            void System.Collections.IList.Insert(int index, Object value)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Add with object version of the function.
            /// </summary>
            int IList.Add(Object value)
            {
                Control c = value as Control;
                if (c == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
                }
                Add(c);
                // The returned index comes from the filtered list after the add, not from the
                // native collection.
                return this.IndexOf(c);
            }

            bool IList.Contains(Object value)
            {
                Control c = value as Control;
                if (c == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
                }
                return Contains(c);
            }

            int IList.IndexOf(Object value)
            {
                Control c = value as Control;
                if (c == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
                }
                return IndexOf(c);
            }

            bool IList.IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            bool IList.IsReadOnly
            {
                get { return false; }
            }

            void IList.Remove(Object value)
            {
                Control c = value as Control;
                if (c == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
                }
                Remove(c);
            }

            Object IList.this[int index]
            {
                get
                {
                    return this[index];
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            #endregion

            #region ICollection Members

            void System.Collections.ICollection.CopyTo(Array array, int index)
            {
                throw new NotSupportedException();
            }

            bool System.Collections.ICollection.IsSynchronized
            {
                get { return false; }
            }

            object System.Collections.ICollection.SyncRoot
            {
                get { throw new NotSupportedException();}
            }

            #endregion

            #region IEnumerable Members

            IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<IControl>)this).GetEnumerator();
            }

            #endregion
            #endregion

            /// <summary>
            /// Class used to preprocess the enumerator in order to remove any controls that have
            /// a null tag.
            /// </summary>
            class ControlTagEnumerator : IEnumerator<IControl>
            {
                IEnumerator _enumerator;
                IControl _current;

                public ControlTagEnumerator(IEnumerator enumerator)
                {
                    _enumerator = enumerator;
                }

                public IControl Current
                {
                    get { return _current; }
                }

                void IDisposable.Dispose()
                {
                    // After Dispose, MoveNext and Reset throw because the inner enumerator is
                    // released.
                    this._enumerator = null;
                    _current = null;
                }

                object System.Collections.IEnumerator.Current
                {
                    get { return _current; }
                }

                bool System.Collections.IEnumerator.MoveNext()
                {
                    // Native children are skipped when neither they nor any descendant carries a
                    // wrapper. An untagged container yields at most one wrapper, the first one
                    // found in its subtree.
                    while (_enumerator.MoveNext())
                    {
                        // The cast holds because the native ControlCollection contains only
                        // Windows Forms controls.
                        System.Windows.Forms.Control control = (System.Windows.Forms.Control)_enumerator.Current;

                        // Use the control's own tag if it is a toolkit control.
                        _current = control.Tag as IControl;
                        if (_current != null)
                        {
                            return true;
                        }

                        // Otherwise search the tree for a control with an assigned tag.
                        _current = FindClosestToolkitWrapperAssociatedWithControl_SearchChildren(control);
                        if (_current != null)
                        {
                            return true;
                        }
                    }
                    return false;
                }

                void System.Collections.IEnumerator.Reset()
                {
                    _current = null;
                    _enumerator.Reset();
                }
            }
        }


    } // Control
}
