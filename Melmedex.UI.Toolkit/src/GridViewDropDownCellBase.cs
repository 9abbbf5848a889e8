using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Implements the base class for drop down cells.
    /// </summary>
    /// <remarks>
    /// GridViewDropDownCellBase implements the functionality to display a drop down control when
    /// the alt+down or F4 keys are pressed. The drop down is hidden again when the cell loses focus,
    /// becomes read-only, is scrolled or is removed from its GridView.
    /// </remarks>
    public abstract class GridViewDropDownCellBase : GridViewCell
    {
        private GridViewDropDownHost _dropDownHost;
        private Control _dropDownControl;
        private DropDownVisibilityState _curDropDownVisibilityState;
        private bool _cancelledFlag;

        /// <summary>
        /// Gets the boundaries of the drop down triangle.
        /// </summary>
        protected internal abstract RectangleF ButtonBounds { get; }

        /// <summary>
        /// Determines whether mouse down events will be passed down to the cell
        /// </summary>
        protected bool IgnoreMouseDown { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        protected GridViewDropDownCellBase()
        {
            // The cell starts with no drop down open. The visibility state is changed only by the
            // host's events.
            _curDropDownVisibilityState = DropDownVisibilityState.Hidden;
            // Defaults to cancelled. Any hide not started by HideDropDown, such as a host
            // deactivation, counts as a cancel and does not commit.
            _cancelledFlag = true;
        }

        #region Protected members

        /// <summary>
        /// Gets whether this cell's drop down control is currently being shown
        /// </summary>
        protected bool DropDownShown
        {
            // True only after the host has finished showing. While the state is Showing or Hiding,
            // this reads false.
            get { return _curDropDownVisibilityState == DropDownVisibilityState.Shown; }
        }

        /// <summary>
        /// Control being shown in the drop down window when this cell displays its drop down.
        /// </summary>
        /// <remarks>
        /// A value of null indicates that no drop down control exists yet.
        /// </remarks>
        protected Control DropDownControl
        {
            get { return _dropDownControl; }
            set
            {
                if (value != this.DropDownControl)
                {
                    _dropDownControl = value;
                }
            }
        }

        /// <summary>
        /// Shows this cell's drop down control when Alt+Down or F4 is pressed
        /// </summary>
        protected override bool OnKeyDown(KeyEventArgs args)
        {
            if (base.OnKeyDown(args))
                return true;

            switch (args.KeyCode)
            {
                case Keys.Down:
                    if ((args.Modifiers & Keys.Alt) != 0)
                    {
                        // On a read-only cell the key is still marked as handled, so the grid does
                        // not move the selection down.
                        if (ReadOnly) return true;
                        ShowDropDown();
                        return true;
                    }
                    break;

                case Keys.F4:
                    if (ReadOnly) return true;
                    ShowDropDown();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Deactivates the drop down window since losing focus causes the cell to lose focus
        /// </summary>
        /// <param name="args"></param>
        protected override void OnLostFocus(EventArgs args)
        {
            base.OnLostFocus(args);
            // Losing focus closes the list without committing the choice.
            if (DropDownShown)
                HideDropDown(true);
        }

        /// <summary>
        /// Hides the drop down when the cell becomes read-only
        /// </summary>
        protected override void OnReadOnlyChanged(EventArgs args)
        {
            base.OnReadOnlyChanged(args);
            if (ReadOnly && DropDownShown)
                HideDropDown(true);
        }

        /// <summary>
        /// Stops listening to the current parent's scrolling and hides the drop down if it is not hidden
        /// </summary>
        /// <param name="args"></param>
        protected override void OnBeforeParentGridViewChanged(EventArgs args)
        {
            base.OnBeforeParentGridViewChanged(args);
            if (this.ParentGridView != null)
            {
                this.ParentGridView.Scrolled -= ParentGridView_Scrolled;
            }
            // Checks any state other than Hidden, so a drop down that is still showing is also
            // closed before the cell is moved.
            if (_curDropDownVisibilityState != DropDownVisibilityState.Hidden)
                HideDropDown(true);            
        }

        /// <summary>
        /// Listens to the new parent's scrolling when it is added to a GridView
        /// </summary>
        /// <param name="args"></param>
        protected override void OnAfterParentGridViewChanged(EventArgs args)
        {
            base.OnAfterParentGridViewChanged(args);
            if (this.ParentGridView != null)
            {
                // Subscribes to the new parent, matching the unsubscribe above, so a scroll in the
                // grid closes the popup.
                this.ParentGridView.Scrolled += ParentGridView_Scrolled;
            }
        }

        /// <summary>
        /// Called before the cell's drop down is shown to perform any additional processing required by the derived class.
        /// </summary>
        protected virtual void OnBeforeDropDownShown()
        {
        }

        /// <summary>
        /// Called after the cell's drop down is shown to perform any additional processing required by the derived class.
        /// </summary>
        // ReSharper disable NotNullMemberIsNotInitialized
        protected virtual void OnAfterDropDownShown()
        {
        }

        /// <summary>
        /// Called before the cell's drop down is hidden to perform any additional processing required by the derived class.
        /// </summary>
        /// <param name="userCancelled">true to indicate that the user cancelled the drop down operation by pressing Escape or losing focus.</param>
        protected virtual void OnBeforeDropDownHidden(bool userCancelled)
        {
        }

        /// <summary>
        /// Called after the cell's drop down is hidden to perform any additional processing required by the derived class.
        /// </summary>
        protected virtual void OnAfterDropDownHidden()
        {
        }
        // ReSharper restore NotNullMemberIsNotInitialized

        /// <summary>
        /// Show this cell's drop down control
        /// </summary>
        protected void ShowDropDown()
        {
            // The host is created on first use and kept afterwards; the event handlers are
            // attached only once.
            if (_dropDownHost == null)
            {
                _dropDownHost = new GridViewDropDownHost(this);
                _dropDownHost.BeforeDropDownShown += _dropDownHost_BeforeDropDownShown;
                _dropDownHost.AfterDropDownShown += _dropDownHost_AfterDropDownShown;
                _dropDownHost.BeforeDropDownHidden += _dropDownHost_BeforeDropDownHidden;
                _dropDownHost.AfterDropDownHidden += _dropDownHost_AfterDropDownHidden;
                _dropDownHost.Deactivated += _dropDownHost_Deactivated;
            }
            _dropDownHost.ShowDropDown();
        }

        /// <summary>
        /// Notifies the drop down host that the drop down must be hidden.
        /// </summary>
        // ReSharper disable RedundantAssignment
        protected void HideDropDown(bool userCancelled)
        {
            // Passes the cancel flag to OnBeforeDropDownHidden through the field, because the
            // host's event has no such argument. The flag is then reset to cancelled for any other
            // way of hiding.
            _cancelledFlag = userCancelled;
            // Throws if no drop down was ever shown, because the host only exists after
            // ShowDropDown.
            _dropDownHost.HideDropDown();
            _cancelledFlag = true;
        }
        // ReSharper restore RedundantAssignment

        private void _dropDownHost_BeforeDropDownShown(object sender, EventArgs args)
        {
            // The derived class must create its control in OnBeforeDropDownShown, before the host
            // reads _dropDownControl below.
            _curDropDownVisibilityState = DropDownVisibilityState.Showing;
            OnBeforeDropDownShown();
            ParentGridView.Focus();
            // The grid scrolls the cell into view before the popup is placed, so the popup lines
            // up with the button.
            ParentGridView.EnsureCellIsInVisibleRegion(this);
            _dropDownHost.DropDownControl = _dropDownControl;
        }

        private void _dropDownHost_AfterDropDownShown(object sender, EventArgs args)
        {
            _curDropDownVisibilityState = DropDownVisibilityState.Shown;
            OnAfterDropDownShown();
        }

        private void _dropDownHost_BeforeDropDownHidden(object sender, EventArgs args)
        {
            // Protects against reentry: hiding from inside a hide handler would otherwise commit
            // twice.
            if (_curDropDownVisibilityState == DropDownVisibilityState.Hiding)
                return;
            _curDropDownVisibilityState = DropDownVisibilityState.Hiding;
            OnBeforeDropDownHidden(_cancelledFlag);
        }

        private void _dropDownHost_AfterDropDownHidden(object sender, EventArgs args)
        {
            _curDropDownVisibilityState = DropDownVisibilityState.Hidden;
            OnAfterDropDownHidden();
        }

        private void ParentGridView_Scrolled(object sender, ScrollableControlScrolledEventArgs args)
        {
            if (DropDownShown)
                HideDropDown(true);
        }

        private void _dropDownHost_Deactivated(object sender, EventArgs args)
        {
            if (ParentGridView == null) return;
            // Converts the cursor position to world coordinates, then to client coordinates, so it
            // can be compared with this cell's Bounds.
            PointF globalLocation = (PointF)ParentGridView.PointToClient(Point.Truncate(ParentGridView.WorldConverter.TransformToWorldPoint(GlobalAPI.GetCursorPos().ToPointF())));
            if (Bounds.Contains(globalLocation))
            {
                // A click on this cell that closed the popup is ignored by the next OnMouseDown,
                // so the same click does not reopen it.
                IgnoreMouseDown = true;
            }
        }
        #endregion

        #region DropDownVisibilityState

        private enum DropDownVisibilityState
        {
            Hidden,
            Showing,
            Shown,
            Hiding
        }

        #endregion
    }
}
