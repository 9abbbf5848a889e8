using System;
using System.ComponentModel;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public abstract class Control : IDisposable, ISynchronizeInvoke
    {
        //
        // Properties and methods that should be available in derived classes.
        //
        internal abstract Interfaces.IControl InternalControl { get; }

        //
        // Events
        //
        [Melmedex.Utilities.Sdk.Published] public event EventDelegate GotFocus;
        [Melmedex.Utilities.Sdk.Published] public event EventDelegate LostFocus;
        [Melmedex.Utilities.Sdk.Published] public event EventDelegate VisibilityChanged;
        [Melmedex.Utilities.Sdk.Published] public event MouseEventDelegate MouseDown;
        [Melmedex.Utilities.Sdk.Published] public event MouseEventDelegate MouseUp;
        [Melmedex.Utilities.Sdk.Published] public event MouseEventDelegate MouseMove;
        [Melmedex.Utilities.Sdk.Published] public event MouseEventDelegate MouseWheel;
        [Melmedex.Utilities.Sdk.Published] public event MouseEventDelegate MouseDoubleClick;
        [Melmedex.Utilities.Sdk.Published] public event EventDelegate MouseEnter;
        [Melmedex.Utilities.Sdk.Published] public event EventDelegate MouseLeave;
        [Melmedex.Utilities.Sdk.Published] public event KeyEventDelegate KeyDown;
        [Melmedex.Utilities.Sdk.Published] public event KeyPressEventDelegate KeyPress;
        [Melmedex.Utilities.Sdk.Published] public event KeyEventDelegate KeyUp;
        [Melmedex.Utilities.Sdk.Published] public event SizeChangedEventDelegate SizeChanged;
        [Melmedex.Utilities.Sdk.Published] public event LocationChangedEventDelegate LocationChanged;
        [Melmedex.Utilities.Sdk.Published] public event EventDelegate FontChanged;
        [Melmedex.Utilities.Sdk.Published] public event EventDelegate ParentChanged;

        [Melmedex.Utilities.Sdk.Published] public event ControlEventDelegate ControlAdded;
        [Melmedex.Utilities.Sdk.Published] public event ControlEventDelegate ControlRemoved;

        public event DragEventDelegate DragEnter;
        public event DragEventDelegate DragMove;
        public event EventDelegate DragLeave;
        public event DragEventDelegate DragDrop;
        public event DragDropCompletedEventDelegate DoDragDropCompleted;

        [Melmedex.Utilities.Sdk.Published] public event ToolTipEventEventDelegate BeforeToolTip;
        public event WhatsThisEventEventDelegate WhatsThis;
        public event WhatsThisLinkClickedEventDelegate WhatsThisLinkClicked;

        [Melmedex.Utilities.Sdk.Published] public event Drawing.PaintEventDelegate Paint;

        static Control()
        {
            // Runs once, before the first Control is created or any static member is used, and
            // sets the shared interval for every control in the process.
            Melmedex.Utilities.ThreadWaitNotifier.NotifyInterval = 20;
        }

        //
        // Public methods
        //

        [Melmedex.Utilities.Sdk.Published]
        public virtual void Dispose()
        {
            // The cached font is dropped first so that a later Font read builds a new wrapper
            // instead of handing out a stale one.
            _font = null;

            // The native control is disposed only once, so Dispose can be called more than once.
            if (!InternalControl.IsDisposed)
            {
                InternalControl.Dispose();
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public IntPtr Handle
        {
            get { return InternalControl.Handle; }
        }

        //
        // Public properties
        //

        [Melmedex.Utilities.Sdk.Published]
        public bool InvokeRequired => InternalControl.InvokeRequired;

        /// <summary>
        /// Gets or sets the Control's Parent Control
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Control Parent
        {
            get
            {
                Interfaces.IControl parent = InternalControl.Parent;
                // The wrapper is found through the native control's Tag, which InitializeControl
                // sets. A native parent that has no Control in its Tag comes back as null.
                return parent == null ? null : parent.Tag as Control;
            }

            set
            {
                // Null detaches the native control. Any other value is unwrapped to its native
                // control.
                if (value == null)
                {
                    InternalControl.Parent = null;
                }
                else
                {
                    InternalControl.Parent = value.InternalControl;
                }
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        public Window FindParentWindow()
        {
            // Null when the topmost ancestor found is not a Window, including when a Dialog is
            // found first.
            return FindTopMostParentControl() as Window;
        }

        [Melmedex.Utilities.Sdk.Published]
        public Dialog FindParentDialog()
        {
            // Null when the topmost ancestor found is not a Dialog, including when a Window is
            // found first.
            return FindTopMostParentControl() as Dialog;
        }

        [Melmedex.Utilities.Sdk.Published]
        public Control FindTopMostParentControl()
        {
            // For a control with no parent, child starts out null and the method returns null, not
            // the control itself.
            Control parent = this;
            Control child = parent.Parent;
            // Walks up the chain of Parent links and stops at the first Dialog or Window. If no
            // ancestor is one of these, the loop breaks at the top control and returns it, so
            // callers must still check the type.
            while (child != null && !(child is Dialog) && !(child is Window))
            {
                parent = child;
                if (parent.Parent == null)
                    break;

                child = parent.Parent;
            }

            return child;
        }

        /// <summary>
        /// Gets a value or sets a value that determines whether the user should draw this Control
        /// </summary>
        public bool OwnerDrawn
        {
            get { return InternalControl.OwnerDrawn; }
            set { InternalControl.OwnerDrawn = value; }
        }

        /// <summary>
        /// Gets or sets whether the control is enabled (in general, whether the user
        /// can interact with the control or not, although this varies by control).
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual bool Enabled
        {
            get { return InternalControl.Enabled; }
            set { InternalControl.Enabled = value; }
        }

        /// <summary>
        /// Gets or sets whether the control is visible (there's a possibility, for example, that a control
        /// might be hidden by other elements (e.g. Controls on top of it).
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual bool Visible
        {
            get { return InternalControl.Visible; }
            set { InternalControl.Visible = value; }
        }

        /// <summary>
        /// Gets whether the control was explicitly made visible.
        /// </summary>
        internal bool ExplicitVisible => InternalControl.ExplicitVisible;

        /// <summary>
        /// Gets or Sets the cursor to be used when the mouse hovers over the Control.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual Cursor Cursor
        {
            get
            {
                Interfaces.ICursor cursor = InternalControl.Cursor;
                if (cursor == null)
                    return null;

                // Reuses the wrapper stored in the native cursor's Tag when there is one.
                // Otherwise a new Cursor is built on every read, so two reads may return different
                // objects.
                Cursor wrapper = cursor.Tag as Cursor;
                if (wrapper != null)
                    return wrapper;

                return new Cursor(cursor);
            }

            set
            {
                InternalControl.Cursor = (value == null) ? null : value.InternalObject;
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        public ControlCollection Controls
        {
            get
            {
                // Builds a new wrapper on each access. The ControlCollection constructor also
                // points the native collection's Tag at the newest wrapper.
                return new ControlCollection(InternalControl.Controls);
            }
        }

        /// <summary>
        /// Gets or sets the font used to draw text in the control (e.g. Label contents,
        /// TextBox contents, TreeView-ListView-ListBox items, mouse hovering over text...)
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Drawing.Font Font
        {
            get
            {
                // The wrapper is built lazily from the native font and cached. OnFontChanged and
                // Dispose clear the cache so it never outlives the native value.
                if (_font == null)
                {
                    _font = new Drawing.Font(InternalControl.Font);
                }

                return _font;
            }

            set
            {
                // A null value throws here before the cache changes. The native font is set first,
                // so the cache only holds a font the native control accepted.
                InternalControl.Font = value.InternalObject;
                _font = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the control.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Melmedex.Utilities.Color BackColor
        {
            get { return InternalControl.BackColor; }
            set { InternalControl.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Melmedex.Utilities.Color ForeColor
        {
            get { return InternalControl.ForeColor; }
            set { InternalControl.ForeColor = value; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual bool Focused => InternalControl.Focused;

        public bool AllowDrop { get { return InternalControl.AllowDrop; } set { InternalControl.AllowDrop = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the control has captured the mouse.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public bool IsMouseCaptured
        {
            get { return InternalControl.CaptureMouse; }
            set { InternalControl.CaptureMouse = value; }
        }

        /// <summary>
        /// Gets or sets the Control's width
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual int Width { get { return InternalControl.Width; } set { InternalControl.Width = value; } }

        /// <summary>
        /// Gets or sets the Control's height
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual int Height { get { return InternalControl.Height; } set { InternalControl.Height = value; } }

        /// <summary>
        /// Gets or sets the Control's size
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual Size Size { get { return InternalControl.Size; } set { InternalControl.Size = value; } }

        /// <summary>
        /// Gets or sets the horizontal position of the top left corner of the Control
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual int Left { get { return InternalControl.Left; } set { InternalControl.Left = value; } }

        /// <summary>
        /// Gets or sets the vertical position of the top left corner of the Control
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual int Top { get { return InternalControl.Top; } set { InternalControl.Top = value; } }

        /// <summary>
        /// Gets or sets the position of the top left corner of the Control
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual Point Location { get { return InternalControl.Location; } set { InternalControl.Location = value; } }

        /// <summary>
        /// Gets or sets the Control's bounds
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual Rectangle Bounds { get { return InternalControl.Bounds; } set { InternalControl.Bounds = value; } }

        /// <summary>
        /// Gets or sets the Control's margins
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Padding Margins { get { return InternalControl.Margins; } set { InternalControl.Margins = value; } }

        /// <summary>
        /// Gets the Control's preferred size
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual Size PreferredSize { get { return InternalControl.PreferredSize; } }

        /// <summary>
        /// Gets or sets the Control's minimum size.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Size MinimumSize { get { return InternalControl.MinimumSize; } set { InternalControl.MinimumSize = value; } }

        /// <summary>
        /// Gets or sets the Control's maximum size.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual Size MaximumSize { get { return InternalControl.MaximumSize; } set { InternalControl.MaximumSize = value; } }

        /// <summary>
        /// Gets or sets the Control's Name. Mainly useful to automate tests
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public string Name { get { return InternalControl.Name; } set { InternalControl.Name = value; } }

        /// <summary>
        /// Gets or sets the Control's ToolTip text
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public string ToolTipText { get { return InternalControl.ToolTipText; } set { InternalControl.ToolTipText = value; } }

        /// <summary>
        /// Gets or sets the Control's WhatsThis text
        /// </summary>
        public string WhatsThisText { get { return InternalControl.WhatsThisText; } set { InternalControl.WhatsThisText = value; } }

        /// <summary>
        /// Gets a value indicating whether the control has been disposed of.
        /// </summary>
        /// <returns>true if the control has been disposed of; otherwise, false.</returns>
        [Melmedex.Utilities.Sdk.Published]
        public bool IsDisposed { get { return InternalControl.IsDisposed; } }

        /// <summary>
        /// Converts the coordinates of the specified point from screen coordinates
        /// to client coordinates (i.e. coordinates measured inside the control)
        /// </summary>
        public Point PointToClient(Point point)
        {
            return InternalControl.PointToClient(point);
        }

        /// <summary>
        /// Converts the coordinates of the specified point from client coordinates
        /// to screen coordinates
        /// </summary>
        public Point PointToGlobal(Point point)
        {
            return InternalControl.PointToGlobal(point);
        }

        [Melmedex.Utilities.Sdk.Published]
        public void Focus()
        {
            InternalControl.Focus();
        }

        public bool FocusNextControl(bool forward)
        {
            return InternalControl.FocusNextControl(forward);
        }

        /// <summary>
        /// Sends the control to the back (of the z-order). Useful if two controls overlap and the
        /// user wants to move one of them in front of (or behind) the other. The basic idea is
        /// that the control being sent to the back will be displayed behind overlapping controls.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public void SendToBack()
        {
            InternalControl.SendToBack();
        }

        /// <summary>
        /// Brings the control to the front (of the z-order) if the control overlays another on the same parent.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual void BringToFront()
        {
            InternalControl.BringToFront();
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual void Show()
        {
            InternalControl.Show();
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual void Hide()
        {
            InternalControl.Hide();
        }

        [Melmedex.Utilities.Sdk.Published]
        public Size GetPreferredSize()
        {
            // Same value as PreferredSize; derived overrides of PreferredSize apply here too.
            return PreferredSize;
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual int GetPreferredHeightForWidth(int width)
        {
            return InternalControl.GetPreferredHeightForWidth(width);
        }

        [Melmedex.Utilities.Sdk.Published]
        public void Invalidate()
        {
            InternalControl.Invalidate();
        }

        [Melmedex.Utilities.Sdk.Published]
        public void Invalidate(Rectangle rectangle)
        {
            InternalControl.Invalidate(rectangle);
        }

        [Melmedex.Utilities.Sdk.Published]
        public void Update()
        {
            InternalControl.Update();
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual void Refresh()
        {
            InternalControl.Refresh();
        }

        [Melmedex.Utilities.Sdk.Published]
        public void Refresh(Rectangle rectangle)
        {
            InternalControl.Refresh(rectangle);
        }

        public DragDropEffects DoDragDrop(DataObject data, DragDropEffects allowedEffects)
        {
            // Order matters: the application is told before the native drag loop starts.
            // DoDragDropCompleted is raised only after that loop returns, with the effect it
            // reported.
            Application.ProcessDragDropInitiated(new EventArgs());
            DragDropEffects effects = InternalControl.DoDragDrop(data.InternalObject, allowedEffects);
            OnDoDragDropCompleted(new DragDropCompletedEventArgs(effects));

            return effects;
        }

        [Melmedex.Utilities.Sdk.Published]
        public object Invoke(Delegate method, object[] args)
        {
            return InternalControl.Invoke(method, args);
        }

        [Melmedex.Utilities.Sdk.Published]
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            IAsyncResult result = InternalControl.BeginInvoke(method, args);
            // Wakes threads waiting on ThreadWaitNotifier so the queued call is seen without
            // waiting out the 20 set in the static constructor.
            Melmedex.Utilities.ThreadWaitNotifier.WakeUpThreads();
            return result;
        }

        [Melmedex.Utilities.Sdk.Published]
        public object EndInvoke(IAsyncResult asyncResult)
        {
            return InternalControl.EndInvoke(asyncResult);
        }

        //
        // Things that should be available to control derived classes
        //

        /// <summary>
        /// This method should initialize how Control looks depending on the current theme
        /// </summary>
        protected virtual void SetControlStylesForCurrentTheme()
        {
            // Setting Font goes through the property setter, so the native font and the cache
            // change together.
            Font = Melmedex.UI.Toolkit.Theme.ControlFont;
        }

        protected virtual void InitializeControl()
        {
            // The Tag must point back at this wrapper before anything else. Parent,
            // ControlCollection and the callback's added and removed events all map native
            // controls back through it.
            InternalControl.Tag = this;
            SetControlStylesForCurrentTheme();
        }

        /// <summary>
        /// Forwards native notifications to the owning Control's protected On* methods. Native
        /// argument types are wrapped in toolkit types on the way.
        /// </summary>
        protected abstract class ControlCallback : Interfaces.IControlCallback
        {
            private Control _callback;

            internal ControlCallback(Control callback) { _callback = callback; }

            public void OnGotFocus(EventArgs args) {
                _callback.OnGotFocus(args);
            }

            public void OnLostFocus(EventArgs args) {
                _callback.OnLostFocus(args);
            }

            public void OnVisibleChanged(EventArgs args) {
                _callback.OnVisibilityChanged(args);
            }

            public void OnMouseMove(MouseEventArgs args) {
                _callback.OnMouseMove(args);
            }

            public void OnMouseDown(MouseEventArgs args) {
                _callback.OnMouseDown(args);
            }

            public void OnMouseUp(MouseEventArgs args) {
                _callback.OnMouseUp(args);
            }

            public void OnMouseWheel(MouseEventArgs args) {
                _callback.OnMouseWheel(args);
            }

            public void OnMouseDoubleClick(MouseEventArgs args) {
                _callback.OnMouseDoubleClick(args);
            }

            public void OnMouseEnter(EventArgs args) {
                _callback.OnMouseEnter(args);
            }

            public void OnMouseLeave(EventArgs args) {
                _callback.OnMouseLeave(args);
            }

            public void OnKeyDown(KeyEventArgs args) {
                _callback.OnKeyDown(args);
            }

            public void OnKeyPress(KeyPressEventArgs args) {
                _callback.OnKeyPress(args);
            }

            public void OnKeyUp(KeyEventArgs args) {
                _callback.OnKeyUp(args);
            }

            public void OnSizeChanged(SizeChangedEventArgs args) {
                _callback.OnSizeChanged(args);
            }

            public void OnLocationChanged(LocationChangedEventArgs args) {
                _callback.OnLocationChanged(args);
            }

            public void OnFontChanged(EventArgs args) {
                _callback.OnFontChanged(args);
            }

            public void OnParentChanged(EventArgs args) {
                _callback.OnParentChanged(args);
            }

            public void OnControlAdded(Interfaces.ControlEventArgs args) {
                // Children whose native Tag holds no Control are skipped, so ControlAdded fires
                // only for wrapped controls.
                Control control = args.Control.Tag as Control;
                if (control != null)
                    _callback.OnControlAdded(new ControlEventArgs(control));
            }

            public void OnControlRemoved(Interfaces.ControlEventArgs args) {
                // Same filter as OnControlAdded: only wrapped controls raise ControlRemoved.
                Control control = args.Control.Tag as Control;
                if (control != null)
                    _callback.OnControlRemoved(new ControlEventArgs(control));
            }

            public void OnDragEnter(Interfaces.DragEventArgs args) {
                _callback.OnDragEnter(new DragEventArgs(args));
            }

            public void OnDragMove(Interfaces.DragEventArgs args) {
                _callback.OnDragMove(new DragEventArgs(args));
            }

            public void OnDragLeave(EventArgs args) {
                _callback.OnDragLeave(args);
            }

            public void OnDragDrop(Interfaces.DragEventArgs args) {
                _callback.OnDragDrop(new DragEventArgs(args));
            }

            public void OnToolTip(ToolTipEventArgs args) {
                _callback.OnBeforeToolTip(args);
            }

            public void OnWhatsThis(WhatsThisEventArgs args) {
                _callback.OnWhatsThis(args);
            }

            public void OnWhatsThisLinkClicked(WhatsThisLinkClickedEventArgs args) {
                _callback.OnWhatsThisLinkClicked(args);
            }

            /// <summary>
            /// Virtual so derived callbacks can change how painting is forwarded; every other
            /// forwarder is fixed.
            /// </summary>
            public virtual void OnPaint(Interfaces.PaintEventArgs args) {
                _callback.OnPaint(new Drawing.PaintEventArgs(args));
            }
        }

        //
        // Event argument methods that -protected- sub-classes can override to add or modify behaviors
        //

        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnGotFocus(EventArgs args) {
            if (GotFocus != null) {
                GotFocus(this, args);
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnLostFocus(EventArgs args) {
            if (LostFocus != null) {
                LostFocus(this, args);
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnVisibilityChanged(EventArgs args) {
            if (VisibilityChanged != null) {
                VisibilityChanged(this, args);
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnMouseDown(MouseEventArgs args) {
            if (MouseDown != null) {
                MouseDown(this, args);
            }
        }

        [Melmedex.Utilities.Sdk.Published] protected virtual void OnMouseUp(MouseEventArgs args) {
            if (MouseUp != null) { MouseUp(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnMouseMove(MouseEventArgs args) {
            if (MouseMove != null) { MouseMove(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnMouseWheel(MouseEventArgs args) {
            if (MouseWheel != null) { MouseWheel(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnMouseDoubleClick(MouseEventArgs args) {
            if (MouseDoubleClick != null) { MouseDoubleClick(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnMouseEnter(EventArgs args) {
            if (MouseEnter != null) { MouseEnter(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnMouseLeave(EventArgs args) {
            if (MouseLeave != null) { MouseLeave(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnKeyDown(KeyEventArgs args) {
            if (KeyDown != null) { KeyDown(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnKeyPress(KeyPressEventArgs args) {
            if (KeyPress != null) { KeyPress(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnKeyUp(KeyEventArgs args) {
            if (KeyUp != null) { KeyUp(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnSizeChanged(SizeChangedEventArgs args) {
            if (SizeChanged != null) { SizeChanged(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnLocationChanged(LocationChangedEventArgs args) {
            if (LocationChanged != null) { LocationChanged(this, args); } }
        [Melmedex.Utilities.Sdk.Published] protected virtual void OnFontChanged(EventArgs args) {
            // The cache is cleared before handlers run, so a handler that reads Font gets the new
            // native font.
            _font = null;
            if (FontChanged != null) { FontChanged(this, args); }
        }

        [Melmedex.Utilities.Sdk.Published] protected virtual void OnParentChanged(EventArgs args) {
            if (ParentChanged != null) { ParentChanged(this, args); } }

        [Melmedex.Utilities.Sdk.Published] protected virtual void OnControlAdded(ControlEventArgs args) {
            if (ControlAdded != null) { ControlAdded(this, args); } }

        [Melmedex.Utilities.Sdk.Published] protected virtual void OnControlRemoved(ControlEventArgs args) {
            if (ControlRemoved != null) { ControlRemoved(this, args); } }

        protected virtual void OnDragEnter(DragEventArgs args) {
            if (DragEnter != null) { DragEnter(this, args); } }
        protected virtual void OnDragMove(DragEventArgs args) {
            if (DragMove != null) { DragMove(this, args); } }
        protected virtual void OnDragLeave(EventArgs args) {
            if (DragLeave != null) { DragLeave(this, args); } }
        protected virtual void OnDragDrop(DragEventArgs args) {
            if (DragDrop != null) { DragDrop(this, args); } }
        protected virtual void OnDoDragDropCompleted(DragDropCompletedEventArgs args) {
            if (DoDragDropCompleted != null) { DoDragDropCompleted(this, args); } }

        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnBeforeToolTip(ToolTipEventArgs args) {
            if (BeforeToolTip != null) { BeforeToolTip(this, args); }
        }

        protected virtual void OnWhatsThis(WhatsThisEventArgs args) {
            if (WhatsThis != null) { WhatsThis(this, args); } }

        protected virtual void OnWhatsThisLinkClicked(WhatsThisLinkClickedEventArgs args) {
            if (WhatsThisLinkClicked != null) {
                WhatsThisLinkClicked(this, args);
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        protected virtual void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args) {
            if (Paint != null) { Paint(this, args); } }

        //
        // Member variables.
        //
        private object _tag;
        private Drawing.Font _font;
    }
}
