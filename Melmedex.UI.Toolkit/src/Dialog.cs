/*
 * Wraps a native IDialog from UIFactory as a toolkit control. Most properties read and write
 * straight through to the native dialog. The nested Callback turns native notifications into the
 * public Shown, BeforeClose, Closed, Activated and Deactivated events through overridable On*
 * methods. Before showing, the dialog is placed unless its location was already set: StartLocation
 * picks a point, and when a parent overload is used, LocateOnScreen pulls that point back inside
 * the working area across all screens. The parent passed in is remembered, used for centring and
 * brought to front when the dialog closes.
 */
using System;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit.Interfaces;

namespace  Melmedex.UI.Toolkit
{
    [Published]
    public class Dialog : Control
    {
        /// <summary>
        /// The native dialog that every property and Show call is forwarded to; InternalControl
        /// also returns it.
        /// </summary>
        private IDialog _dialog;
        /// <summary>
        /// Set by the Location, Bounds, Left and Top setters, including the assignments that Show,
        /// ShowDialog and SetLocation make themselves. Once a dialog has been shown or placed,
        /// later showings keep that position instead of recomputing it.
        /// </summary>
        private bool _userSetLocation;
        /// <summary>
        /// Owner remembered by the Window overloads of Show and ShowDialog. It takes precedence
        /// over parentDialog when centring, and Close brings it to front.
        /// </summary>
        private Window parentWindow;
        /// <summary>
        /// Owner remembered by the Dialog overloads; it is only consulted for centring when
        /// parentWindow is null.
        /// </summary>
        private Dialog parentDialog;
        /// <summary>
        /// Raised by OnShown when Callback relays the native notification; the other four events
        /// follow the same route.
        /// </summary>
        [Published]
        public event EventDelegate Shown;
        [Published]
        public event WindowCloseEventDelegate BeforeClose;
        [Published]
        public event EventDelegate Closed;
        [Published]
        public event EventDelegate Activated;
        [Published]
        public event EventDelegate Deactivated;


        [Published]
        public enum DialogStartLocation
        {
            [Published]
            CenterParent, // center of the parent of the dialog, i.e., either a window or a dialog  
            [Published]
            CenterScreen, // center of the screen the dialog is launched on
            [Published]
            Default,      // dialog's initial size and location
            [Published]
            TopLeftScreen, // top-left corner of the screen the dialog is launched on
            /// <summary>
            /// This is StartLocation's initial value; DetermineLocation handles it in its default
            /// branch, the same way as CenterParent.
            /// </summary>
            [Published]
            None  // actually not used, only for internal use 
        }

        private DialogStartLocation startLocation = DialogStartLocation.None;

        [Published]
        public Dialog()
        {
            // The native dialog must exist and have its callback registered before
            // InitializeControl runs and before SetDefaultIcon writes to _dialog.Icon.
            _dialog = UIFactory.newDialog();
            _dialog.SetCallbackObject(new Callback(this));
            InitializeControl();
            SetDefaultIcon();
        }

        [Published]
        public string Text { get { return _dialog.Text; } set { _dialog.Text = value; } }

        [Published]
        public Drawing.Icon Icon
        {
            // The native icon's Tag is mapped back to the wrapper; if the Tag is not a
            // Drawing.Icon, null is returned.
            get { return _dialog.Icon == null ? null : _dialog.Icon.Tag as Drawing.Icon; }
            set { _dialog.Icon = value == null ? null : value.InternalObject; }
        }

        [Published]
        public virtual DialogStyle Style { get { return _dialog.Style; } set { _dialog.Style = value; } }

        [Published]
        public bool TopMost { get { return _dialog.TopMost; } set { _dialog.TopMost = value; } }

        [Published]
        public virtual WindowState WindowState { get { return _dialog.WindowState; } set { _dialog.WindowState = value; } }

        [Published]
        public bool MinimizeBox { get { return _dialog.MinimizeBox; } set { _dialog.MinimizeBox = value; } }

        [Published]
        public bool MaximizeBox { get { return _dialog.MaximizeBox; } set { _dialog.MaximizeBox = value; } }

        [Published]
        public bool HelpButton { get { return _dialog.HelpButton; } set { _dialog.HelpButton = value; } }

        [Published]
        public DialogResult DialogResult { get { return _dialog.DialogResult; } set { _dialog.DialogResult = value; } }

        /// <summary>
        /// Buttons are stored natively as their IButton and recovered through the native button's
        /// Tag; a button whose internal control is not an IButton is stored as null.
        /// </summary>
        [Published]
        public Button AcceptButton { get { return _dialog.AcceptButton == null ? null : _dialog.AcceptButton.Tag as Button; } set { _dialog.AcceptButton = value == null ? null : value.InternalControl as IButton; } }

        [Published]
        public Button CancelButton { get { return _dialog.CancelButton == null ? null : _dialog.CancelButton.Tag as Button; } set { _dialog.CancelButton = value == null ? null : value.InternalControl as IButton; } }

        [Published]
        public virtual Size ClientSize { get { return _dialog.ClientSize; } set { _dialog.ClientSize = value; } }

        [Published]
        public override Point Location { get { return base.Location; } set { base.Location = value; _userSetLocation = true; } }

        public double Opacity
        {
            get { return _dialog.Opacity; }
            set { _dialog.Opacity = value; }
        }

        [Published]
        public override Rectangle Bounds { get { return base.Bounds; } set { base.Bounds = value; _userSetLocation = true; } }

        [Published]
        public override int Left { get { return base.Left; } set { base.Left = value; _userSetLocation = true; } }

        [Published]
        public override int Top { get { return base.Top; } set { base.Top = value; _userSetLocation = true; } }

        [Published]
        public DialogStartLocation StartLocation { get { return startLocation; } set { startLocation = value; } }

        [Published]
        protected ToolBar AddToolBar()
        {
            // Wraps whatever toolbar the native dialog returns in a new ToolBar object.
            return new ToolBar(_dialog.AddToolbar());
        }

        [Published]
        public virtual void SetControl(Control control)
        {
            // control must not be null, because its InternalControl is read unconditionally.
            _dialog.SetControl(control.InternalControl);
        }

        [Published]
        public override void Show()
        {
            // Without a parent, the point comes from DetermineLocation alone and is not passed
            // through LocateOnScreen.
            if (!_userSetLocation)
            {
                Location = DetermineLocation();
            }
            base.Show();
        }

        [Published]
        public void Show(Window parent)
        {
            if (!_userSetLocation)
            {
                // SetLocation records the parent and sets a clamped position before the native
                // Show receives the owner as returned by WindowManager.AdjustedParent.
                SetLocation(parent);
            }
            _dialog.Show(WindowManager.WindowManager.AdjustedParent(parent));
        }

        [Published]
        public void Show(Dialog parent)
        {
            if (!_userSetLocation)
            {
                SetLocation(parent);
            }
            _dialog.Show(WindowManager.WindowManager.AdjustedParent(parent));
        }

        [Published]
        public DialogResult ShowDialog()
        {
            if (!_userSetLocation)
            {
                Location = DetermineLocation();
            }
            // The null is cast to Window to select that overload of AdjustedParent;
            // DetermineLocation still uses any parent remembered from an earlier call.
            return _dialog.ShowDialog(WindowManager.WindowManager.AdjustedParent((Window)null));
        }

        [Published]
        public DialogResult ShowDialog(Window parent)
        {
            if (!_userSetLocation)
            {
                SetLocation(parent);
            }
            return _dialog.ShowDialog(WindowManager.WindowManager.AdjustedParent(parent));
        }

        [Published]
        public DialogResult ShowDialog(Dialog parent)
        {
            if (!_userSetLocation)
            {
                SetLocation(parent);
            }
            return _dialog.ShowDialog(WindowManager.WindowManager.AdjustedParent(parent));
        }

        [Published]
        public virtual void Close()
        {
            // Only a remembered parent window is raised before the native close; a dialog shown
            // over another Dialog has no such step.
            if (parentWindow != null)
            {
                parentWindow.BringToFront();
            }
            _dialog.Close();
        }

        [Published]
        public override void Dispose()
        {
            // Only the native dialog is disposed here.
            _dialog.Dispose();
        }

        internal override IControl InternalControl { get { return _dialog; } }

        [Published]
        protected virtual void OnShown(EventArgs args)
        {
            // Each On* method is reached from Callback and raises its event when a handler is
            // attached. Subclasses override these to act before or instead of the event, as
            // DropDownHost does with OnDeactivated.
            if (Shown != null) Shown(this, args);
        }

        [Published]
        protected virtual void OnBeforeClose(WindowCloseEventArgs args)
        {
            if (BeforeClose != null) BeforeClose(this, args);
        }

        [Published]
        protected virtual void OnClosed(EventArgs args)
        {
            if (Closed != null) Closed(this, args);
        }

        [Published]
        protected virtual void OnActivated(EventArgs args)
        {
            if (Activated != null) Activated(this, args);
        }

        [Published]
        protected virtual void OnDeactivated(EventArgs args)
        {
            if (Deactivated != null) Deactivated(this, args);
        }

        // set default Icon for the dialog. This may be overridden explicitly after the constructor is called.
        private void SetDefaultIcon()
        {
            // The embedded logo may be null, in which case the icon is left as the native dialog
            // has it.
            Drawing.Icon MelmedexIcon_32x32 = EmbeddedImageAndIconLibrary.MelmedexLogo_32x32_AsIcon;
            if (MelmedexIcon_32x32 != null)
            {
                Icon = MelmedexIcon_32x32;
            }
        }

        /// <summary>
        /// Records the owner and positions the dialog. A null parent falls back to the Parent
        /// property if it is a Window, and otherwise sets parentWindow to null. In both cases the
        /// start point is clamped to the screens.
        /// </summary>
        private void SetLocation(Window parent)
        {
            if (parent != null)
            {
                parentWindow = parent;
                Location = LocateOnScreen(DetermineLocation());
            }
            else
            {
                parentWindow = Parent as Window;
                Location = LocateOnScreen(DetermineLocation());
            }
        }

        /// <summary>
        /// Works like the Window overload but stores parentDialog. parentWindow is left untouched,
        /// so a window remembered earlier still wins in GetParentCenterPoint.
        /// </summary>
        private void SetLocation(Dialog parent)
        {
            if (parent != null)
            {
                parentDialog = parent;
                Location = LocateOnScreen(DetermineLocation());
            }
            else
            {
                parentDialog = Parent as Dialog;
                Location = LocateOnScreen(DetermineLocation());
            }
        }

        /// <summary>
        /// Maps StartLocation to a top-left point. Default returns the current Location unchanged,
        /// and None reaches the default branch and centres on the parent.
        /// </summary>
        private Point DetermineLocation()
        {
            switch (startLocation)
            {
                case DialogStartLocation.CenterScreen:
                    return GetScreenCenterPoint();
                case DialogStartLocation.CenterParent:
                    return GetParentCenterPoint();
                case DialogStartLocation.TopLeftScreen:
                    return GetScreenLocation();
                case DialogStartLocation.Default:
                    return Location; // don't adjust - devault location
                default:
                    return GetParentCenterPoint();
            }
        }

        /// <summary>
        /// Centres on the remembered window first, then on the remembered dialog. With neither, it
        /// falls back to the top-left of the working area of this dialog's screen.
        /// </summary>
        private Point GetParentCenterPoint()
        {
            if (parentWindow != null)
            {
                Point point = parentWindow.Bounds.CenterPoint;
                return ShiftToCenter(point);
            }
            if (parentDialog != null)
            {
                Point point = parentDialog.Bounds.CenterPoint;

                return ShiftToCenter(point);
            }
            return GetScreenLocation();
        }

        private Point ShiftToCenter(Point location)
        {
            // Converts a centre point into a top-left point using integer halves; for example,
            // centre (500, 400) with a 201x100 dialog gives (400, 350).
            return new Point(location.X - Width / 2, location.Y - Height / 2);
        }

        /// <summary>
        /// Moves a proposed top-left point until the dialog lies inside the work area spanning all
        /// screens, rechecking by recursion after every move.
        /// </summary>
        private Point LocateOnScreen(Point currPoint)
        {
            Rectangle workArea = Screen.WorkingAreaAcrossAllScreens;
            Rectangle dialogBounds = new Rectangle(currPoint, Size);

            // A dialog at least as wide or as tall as that area cannot fit, so it is centred on
            // its parent and that point is returned without further checks.
            if (dialogBounds.Width >= workArea.Width | dialogBounds.Height >= workArea.Height)     // Dialog is larger than Top Level window 
            {
                return GetParentCenterPoint();                                                        //Position it at its Parent Window Center   
            }
            else if (workArea.Contains(dialogBounds))
            {
                return currPoint;
            }

            // Each push puts the offending edge onto the work-area boundary and recurses. For
            // example, with an area of 1920x1080 at the origin, a 400x300 dialog at (1700, 900)
            // overflows right and bottom, moves to (1520, 780), and the next call finds it
            // contained.
            if (dialogBounds.BottomRightPoint.X > workArea.Right
                && dialogBounds.BottomRightPoint.Y > workArea.Bottom)
                // Push to top-left
                return LocateOnScreen(new Point(workArea.Right - dialogBounds.Width, workArea.Bottom - dialogBounds.Height));

            if (dialogBounds.BottomRightPoint.X > workArea.Right)
                // Push left
                return LocateOnScreen(new Point(workArea.Right - dialogBounds.Width, currPoint.Y));

            if (dialogBounds.BottomRightPoint.Y > workArea.Bottom)
                // Push up
                return LocateOnScreen(new Point(currPoint.X, workArea.Bottom - dialogBounds.Height));

            // Overflow past both the left and top edges snaps straight to the work area's top-left
            // corner.
            if (dialogBounds.Location.X < workArea.Left && dialogBounds.Location.Y < workArea.Top)
                // Push to bottom-right
                return LocateOnScreen(workArea.Location);

            if (dialogBounds.Location.X < workArea.Left)
                // Push right
                return LocateOnScreen(new Point(workArea.Location.X, currPoint.Y));

            if (dialogBounds.Location.Y < workArea.Top)
                // Push down
                return LocateOnScreen(new Point(currPoint.X, workArea.Location.Y));

            // This is reached only if no edge test matched even though the rectangle was not
            // contained. The work-area centre is returned as is, without shifting it by the dialog
            // size.
            return workArea.CenterPoint;
        }

        /// <summary>
        /// Centres the dialog in the working area of the screen that FindScreenFromControl reports
        /// for this dialog.
        /// </summary>
        private Point GetScreenCenterPoint()
        {

            Toolkit.Screen currentscreen = Toolkit.Screen.FindScreenFromControl(this);
            return ShiftToCenter(currentscreen.WorkingArea.CenterPoint);
        }

        private Point GetScreenLocation()
        {

            Toolkit.Screen currentscreen = Toolkit.Screen.FindScreenFromControl(this);
            return currentscreen.WorkingArea.Location;
        }

        /// <summary>
        /// Registered with the native dialog in the constructor. Each method forwards a native
        /// notification to the matching protected On* method of the owning Dialog, which is also
        /// passed to ControlCallback.
        /// </summary>
        private class Callback : ControlCallback, IDialogCallback
        {
            private Dialog _callback;
            internal Callback(Dialog callback)
                : base(callback)
            {
                _callback = callback;
            }

            public void OnShown(EventArgs args)
            {
                _callback.OnShown(args);
            }

            public void OnBeforeClose(WindowCloseEventArgs args)
            {
                _callback.OnBeforeClose(args);
            }

            public void OnClosed(EventArgs args)
            {
                _callback.OnClosed(args);
            }

            public void OnActivated(EventArgs args)
            {
                _callback.OnActivated(args);
            }

            public void OnDeactivated(EventArgs args)
            {
                _callback.OnDeactivated(args);
            }
        }
    }
}
