/*
 * Drives a toolbar button that opens a panel control in a dialog, either below the button
 * (drop-down) or beside it (flyout). A mouse down toggles the panel. ShowDropDown raises
 * BeforeDropDownShown, closes a panel another button has open, places the dialog within the
 * screen's working area, hooks focus handlers on the panel and each of its child controls, and
 * shows the dialog owned by the dialog that contains the toolbar. When focus moves outside the
 * panel, HideDropDown unhooks the handlers, hides the dialog and repaints the button. Painting
 * draws a pressed, hover or plain face plus a triangle shaped by the style.
 */
using System;
using System.Collections.Generic;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>
    ///  Toolbar button that shows a drop down or flyout control.
    /// </summary>
    public class ToolBarDropDownButton : ToolBarButtonBase
    {
        // Members

        private Dialog _dropDownDialog;
        /// <summary>
        /// Control shown in the dialog; if still null when the panel first opens, a centered
        /// placeholder label is stored here and kept for later shows.
        /// </summary>
        private Control _dropDownControl;
        /// <summary>
        /// Chooses both the triangle shape and where the panel opens: below the button's left edge
        /// for DropDown, beside its right edge for Flyout.
        /// </summary>
        private ToolBarDropDownStyle _dropDownStyle;
        /// <summary>
        /// Panel controls keyed by handle, filled while the panel is shown; focus that moves to any
        /// of them keeps the panel open.
        /// </summary>
        private Dictionary<IntPtr, Control> _controlsToMonitorFocus;
        /// <summary>
        /// Static, so one slot is shared by every drop-down button; a show on one button reads it
        /// to close a panel another button left open.
        /// </summary>
        private static ToolBarDropDownButton _lastButtonToShowDropDown;

        /// <summary>
        /// The triangle is 9 wide and 5 high when pointing down; a flyout triangle uses the same
        /// two values turned on its side.
        /// </summary>
        private const int DROPDOWN_TRIANGLE_WIDTH = 9;
        private const int DROPDOWN_TRIANGLE_HEIGHT = 5;
        private const int PADDING_BETWEEN_DROPDOWN_TRIANGLE_AND_IMAGE = 3;
        private const int PADDING_BETWEEN_DROPDOWN_TRIANGLE_AND_TEXT = 0;

        /// <summary>
        /// Delegate Before DropDown Shown
        /// </summary>
        public event ToolBarDropDownEventDelegate BeforeDropDownShown;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public ToolBarDropDownButton()
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="text">Text</param>
        public ToolBarDropDownButton(string text)
            :
            base(text)
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="image">Image</param>
        public ToolBarDropDownButton(Image image)
            :
            base(image)
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="image">Image</param>
        public ToolBarDropDownButton(string text, Image image)
            :
            base(text, image)
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="image">Image</param>
        /// <param name="dropDownStyle">Dropdown Style</param>
        public ToolBarDropDownButton(string text, Image image, ToolBarDropDownStyle dropDownStyle)
            :
            base(text, image)
        {
            // Sets the field directly, so unlike the property setter no repaint is requested.
            _dropDownStyle = dropDownStyle;
        }

        // Properties

        /// <summary>
        /// The dropdown control.  This control displays when the SplitButton is clicked.
        /// </summary>
        public Control DropDownControl
        {
            get
            {
                return _dropDownControl;
            }
            set
            {
                _dropDownControl = value;
            }
        }

        /// <summary>
        /// Specifies if the DropDown should be a Flyout window or a DropDown window.
        /// </summary>
        public ToolBarDropDownStyle DropDownStyle
        {
            get
            {
                return _dropDownStyle;
            }
            set
            {
                // Repaints only on a real change, since the style alters the triangle drawn.
                if (value != DropDownStyle)
                {
                    _dropDownStyle = value;
                    MarkToolBarButtonDirty();
                }
            }
        }

        /// <summary>
        /// Shows the drop down (if it's not currently visible).
        /// </summary>
        public void ShowDropDown()
        {
            if (ParentToolBar == null)
            {
                return;
            }

            // Allow users to specify a different dropdown control.
            ToolBarDropDownEventArgs args = new ToolBarDropDownEventArgs();
            // Every handler sees the same args object; setting Handled stops the show before the
            // dialog or placeholder is created.
            OnBeforeDropDownShown(args);
            if (args.Handled)
            {
                return;
            }

            // The dialog is made once per button and reused for every later show.
            if (_dropDownDialog == null)
            {
                _dropDownDialog = new Dialog();
                _dropDownDialog.Style = DialogStyle.DropDown;
            }

            if (_dropDownControl == null)
            {
                _dropDownControl = new Label("(No Control Set)");
                ((Label)_dropDownControl).Alignment = Alignment.Center;
            }

            // Already open: the handlers are not attached again and the bounds are not recomputed.
            if (_dropDownDialog.Visible)
            {
                return;
            }

            // Hide the DropDown on the previous button since we can only show one at a time
            if (_lastButtonToShowDropDown != null && _lastButtonToShowDropDown.DropDownShown)
            {
                _lastButtonToShowDropDown.HideDropDown();
            }
            // Bounds are set before the parent dialog is looked up, so they are set even when that
            // lookup ends the show.
            _dropDownDialog.Bounds = CalculateDropDownBounds();

            // Find parent dialog
            Dialog parentDialog = FindParentDialog();
            // A toolbar with no Dialog among its ancestors gets no panel; by this point another
            // button's open panel has already been closed.
            if (parentDialog == null)
            {
                return;
            }

            if (_controlsToMonitorFocus == null)
            {
                _controlsToMonitorFocus = new Dictionary<IntPtr, Control>();
            }
            // Handlers go on before the dialog is shown, so the first focus change already reaches
            // DropDown_LostFocus.
            AttachHandlers(_dropDownControl);
            _lastButtonToShowDropDown = this;
            _dropDownDialog.SetControl(_dropDownControl);

            _dropDownDialog.Show(parentDialog);
            // Giving the panel focus is what lets a later focus loss close it.
            _dropDownControl.Focus();
        }

        /// <summary>
        /// Hides the drop down (if it's currently visible).
        /// </summary>
        public void HideDropDown()
        {
            // Does nothing until a panel has been shown; the dialog and the focus map are
            // created only in ShowDropDown.
            if (_dropDownDialog == null || _controlsToMonitorFocus == null)
            {
                return;
            }
            // Removes the same handlers AttachHandlers added, walking the same control tree.
            DetachHandlers(_dropDownControl);
            _dropDownDialog.Hide();
            // Emptying the map means the next show starts from a fresh set of handles.
            _controlsToMonitorFocus.Clear();
            // Repaints so the button drops the pressed look, which follows DropDownShown.
            MarkToolBarButtonDirty();
        }

        /// <summary>
        /// Determines whether the drop down is currently visible.
        /// </summary>
        protected bool DropDownShown
        {
            get
            {
                // Never shown yet, so nothing can be open.
                if (_dropDownDialog == null)
                {
                    return false;
                }
                return _dropDownDialog.Visible;
            }
        }

        // Raised from base class.
        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (Enabled)
            {
                // Drawn pressed while held with the pointer on it, and for as long as the panel is
                // open even with the pointer elsewhere.
                if((MouseDownOnButton && MouseOverButton) || DropDownShown)
                {
                    DrawDepressed(graphics,Bounds);
                }
                else if(MouseOverButton)
                {
                    DrawHighlight(graphics,Bounds);
                }
            }
            if (Image != null)
            {
                DrawImage(graphics);
            }
            // Text is drawn only in ImageAndText mode and only when not empty; the image is drawn
            // whenever one is set.
            if (DisplayMode == ToolBar.ToolBarDisplayMode.ImageAndText && Text.Length > 0)
            {
                DrawText(graphics);
            }
            if (DropDownStyle == ToolBarDropDownStyle.DropDown)
            {
                DrawDropDownTriangle(graphics);
            }
            else
            {
                DrawFlyoutTriangle(graphics);
            }
        }

        protected override bool OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            // Each press on an enabled button flips the panel: closed opens it, open closes it.
            if (Enabled)
            {
                if (DropDownShown == false)
                {
                    ShowDropDown();
                }
                else
                {
                    HideDropDown();
                }
            }

            // Returns true whether or not the button is enabled.
            return true;
        }

        // Raised from base class.
        protected internal override Melmedex.UI.Toolkit.Drawing.Size GetPreferredSize(ToolBar.ToolBarDisplayMode displayMode)
        {
            Melmedex.UI.Toolkit.Drawing.Size s = base.GetPreferredSize(displayMode);

            // Room for the triangle: 9 + 3 = 12 pixels more in Image mode, 9 + 0 = 9 in the other
            // modes.
            if (displayMode == ToolBar.ToolBarDisplayMode.Image)
            {
                s.Width += DROPDOWN_TRIANGLE_WIDTH + PADDING_BETWEEN_DROPDOWN_TRIANGLE_AND_IMAGE;
            }
            else
            {
                s.Width += DROPDOWN_TRIANGLE_WIDTH + PADDING_BETWEEN_DROPDOWN_TRIANGLE_AND_TEXT;
            }
            return s;
        }

        // Summary:
        //     Raises the BeforeDropDownShown event.
        //
        // Parameters:
        //   args:
        //     A ToolBarDropDownEventArgs that contains the event data.
        protected virtual void OnBeforeDropDownShown(ToolBarDropDownEventArgs args)
        {
            // Raise the event.
            if (BeforeDropDownShown != null)
            {
                BeforeDropDownShown(this, args);
            }
        }

        /// <summary>
        /// The triangle sits just right of the text in ImageAndText mode, or of the image
        /// otherwise, and is centered vertically in the button.
        /// </summary>
        protected virtual Melmedex.UI.Toolkit.Drawing.Rectangle DropDownTriangleBounds
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.Rectangle b = Bounds;
                Melmedex.UI.Toolkit.Drawing.Rectangle imageBounds = ImageBounds;
                Melmedex.UI.Toolkit.Drawing.Rectangle textBounds = TextBounds;

                int top, triangleHeight, triangleWidth;

                int left;
                if (DisplayMode == ToolBar.ToolBarDisplayMode.ImageAndText)
                {
                    left = textBounds.Right + PADDING_BETWEEN_DROPDOWN_TRIANGLE_AND_TEXT;
                }
                else
                {
                    left = imageBounds.Right + PADDING_BETWEEN_DROPDOWN_TRIANGLE_AND_IMAGE;
                }

                if (DropDownStyle == ToolBarDropDownStyle.DropDown)
                {
                    // E.g. a 24-high button at Y 0 gives a top of (24 - 5) / 2 = 9.
                    top = b.Y + (b.Height - DROPDOWN_TRIANGLE_HEIGHT) / 2;
                    triangleHeight = DROPDOWN_TRIANGLE_HEIGHT;
                    triangleWidth = DROPDOWN_TRIANGLE_WIDTH;
                }
                else
                {
                    // Flyout swaps width and height, so a 24-high button at Y 0 gives a top of (24
                    // - 9) / 2 = 7 with integer division.
                    top = b.Y + (b.Height - DROPDOWN_TRIANGLE_WIDTH) / 2;
                    triangleHeight = DROPDOWN_TRIANGLE_WIDTH;
                    triangleWidth = DROPDOWN_TRIANGLE_HEIGHT;
                }
                return new Rectangle(left, top, triangleWidth, triangleHeight);
            }
        }

        private void DrawDropDownTriangle(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.PointF[] p = new Melmedex.UI.Toolkit.Drawing.PointF[3];
            Melmedex.UI.Toolkit.Drawing.Rectangle dropDownTriangleBounds = DropDownTriangleBounds;
            int xPos = dropDownTriangleBounds.X;
            int yPos = dropDownTriangleBounds.Y;
            // Points down: a top edge from X to X + 9, and a tip five pixels lower at X + 4, since
            // 9 / 2 rounds down to 4.
            p[0] = new Melmedex.UI.Toolkit.Drawing.PointF(xPos, yPos);
            p[1] = new Melmedex.UI.Toolkit.Drawing.PointF(xPos + DROPDOWN_TRIANGLE_WIDTH, yPos);
            p[2] = new Melmedex.UI.Toolkit.Drawing.PointF(xPos + DROPDOWN_TRIANGLE_WIDTH / 2, yPos + DROPDOWN_TRIANGLE_HEIGHT);

            graphics.FillPolygon(Enabled ? Melmedex.UI.Toolkit.Drawing.Brushes.Black : Melmedex.UI.Toolkit.Drawing.Brushes.DarkGray, p);
        }

        private void DrawFlyoutTriangle(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            Melmedex.UI.Toolkit.Drawing.PointF[] p = new Melmedex.UI.Toolkit.Drawing.PointF[3];
            Melmedex.UI.Toolkit.Drawing.Rectangle dropDownTriangleBounds = DropDownTriangleBounds;
            int xPos = dropDownTriangleBounds.X;
            int yPos = dropDownTriangleBounds.Y;
            // Points right: a left edge nine pixels tall from Y to Y + 9, and a tip five pixels to
            // the right at Y + 4.
            p[0] = new Melmedex.UI.Toolkit.Drawing.PointF(xPos, yPos);
            p[1] = new PointF(xPos, yPos + DROPDOWN_TRIANGLE_WIDTH);
            p[2] = new PointF(xPos + DROPDOWN_TRIANGLE_HEIGHT, yPos + DROPDOWN_TRIANGLE_WIDTH / 2);

            graphics.FillPolygon(Enabled ? Melmedex.UI.Toolkit.Drawing.Brushes.Black : Melmedex.UI.Toolkit.Drawing.Brushes.DarkGray, p);
        }

        private Melmedex.UI.Toolkit.Drawing.Rectangle CalculateDropDownBounds()
        {
            Melmedex.UI.Toolkit.Drawing.Rectangle buttonBounds = Bounds;
            // Clamping below uses the working area of the screen found for the toolbar.
            Melmedex.UI.Toolkit.Drawing.Rectangle workingArea = Screen.FindScreenFromControl(ParentToolBar).WorkingArea;

            Melmedex.UI.Toolkit.Drawing.Size dropDownSize = _dropDownControl.GetPreferredSize();
            // Five pixels go on each dimension of the preferred size, so a 100 by 80 control gives
            // a 105 by 85 dialog.
            dropDownSize.Width += 5; // bordersize;
            dropDownSize.Height += 5; // bordersize;

            Melmedex.UI.Toolkit.Drawing.Point p;
            // Anchor in screen coordinates: the button's bottom-left corner for DropDown, its
            // top-right corner for Flyout.
            if (DropDownStyle == ToolBarDropDownStyle.DropDown)
            {
                p = ParentToolBar.PointToGlobal(new Point(buttonBounds.Left, buttonBounds.Bottom));
            }
            else // ToolBarDropDownStyle.Flyout
            {
                p = ParentToolBar.PointToGlobal(new Point(buttonBounds.Right, buttonBounds.Top));
            }

            Melmedex.UI.Toolkit.Drawing.Rectangle dropDownBounds = new Rectangle(p, dropDownSize);

            // Adjust the X/Y to display on the screen.
            if (dropDownBounds.Left < 0)
            {
                // A panel past the screen's left edge is pinned at X 0.
                dropDownBounds.X = 0;
            }
            else if (dropDownBounds.Right > workingArea.Right)
            {
                // A 105-wide panel at X 1850 with the working area ending at 1920 moves to X 1815;
                // a flyout then drops to just below the button instead of beside it.
                dropDownBounds.X = workingArea.Right - dropDownBounds.Width;
                if (DropDownStyle == ToolBarDropDownStyle.Flyout)
                {
                    dropDownBounds.Y = ParentToolBar.PointToGlobal(new Point(0, buttonBounds.Bottom)).Y;
                }
            }
            if (dropDownBounds.Top < 0)
            {
                dropDownBounds.Y = 0;
            }
            else if (dropDownBounds.Bottom > workingArea.Bottom)
            {
                // Bottom overflow lifts the panel so it ends at the working area's bottom; a
                // drop-down then moves beside the button's right edge, or, if that overflows too,
                // so that it ends at the button's left edge.
                dropDownBounds.Y = workingArea.Bottom - dropDownBounds.Height;

                if (DropDownStyle == ToolBarDropDownStyle.DropDown)
                {
                    dropDownBounds.X = ParentToolBar.PointToGlobal(new Point(buttonBounds.Right, 0)).X;
                    if (dropDownBounds.Right > workingArea.Right)
                    {
                        dropDownBounds.X = ParentToolBar.PointToGlobal(new Point(buttonBounds.Left - dropDownBounds.Width, 0)).X;
                    }
                }
            }
            return dropDownBounds;
        }

        private Dialog FindParentDialog()
        {
            Control curCtrl = ParentToolBar;
            // Walks up the parent chain from the toolbar; the result is null when no ancestor is a
            // Dialog.
            while (!(curCtrl is Dialog) && curCtrl != null)
            {
                curCtrl = curCtrl.Parent;
            }
            return curCtrl as Dialog;
        }

        private void AttachHandlers(Control ctrl)
        {
            // Recursive: each control in the panel's tree gets LostFocus and child add and remove
            // handlers plus an entry in the focus map.
            ctrl.LostFocus += new EventDelegate(DropDown_LostFocus);
            ctrl.ControlAdded += new ControlEventDelegate(DropDown_ControlAdded);
            ctrl.ControlRemoved += new ControlEventDelegate(DropDown_ControlRemoved);
            _dropDownDialog.Closed += new EventDelegate(DropDownDialog_Closed);

            // Dictionary.Add throws if the handle is already present.
            _controlsToMonitorFocus.Add(ctrl.Handle, ctrl);
            foreach (Control childCtrl in ctrl.Controls)
            {
                AttachHandlers(childCtrl);
            }
        }

        private void DetachHandlers(Control ctrl)
        {
            ctrl.LostFocus -= new EventDelegate(DropDown_LostFocus);
            ctrl.ControlAdded -= new ControlEventDelegate(DropDown_ControlAdded);
            ctrl.ControlRemoved -= new ControlEventDelegate(DropDown_ControlRemoved);
            _dropDownDialog.Closed -= new EventDelegate(DropDownDialog_Closed);
            foreach (Control childCtrl in ctrl.Controls)
            {
                DetachHandlers(childCtrl);
            }
        }

        private void DropDownDialog_Closed(object sender, EventArgs args)
        {
            // Closing the dialog repaints the button so its pressed look is dropped.
            MarkToolBarButtonDirty();
        }

        private void DropDown_ControlRemoved(object sender, ControlEventArgs args)
        {
            // A removed child no longer closes the panel on focus loss; its handle stays in the
            // map until HideDropDown clears it.
            args.Control.LostFocus -= new EventDelegate(DropDown_LostFocus);
        }

        private void DropDown_ControlAdded(object sender, ControlEventArgs args)
        {
            // Children added while the panel is open also close it when they lose focus, and they
            // are put in the focus map.
            args.Control.LostFocus += new EventDelegate(DropDown_LostFocus);
            _controlsToMonitorFocus[args.Control.Handle] = args.Control;
        }

        private void DropDown_LostFocus(object sender, EventArgs args)
        {
            Control focusedControl = Application.FocusedControl;
            // The panel stays open if focus moved to a panel control, or to the toolbar while the
            // pointer is over this button; in that case the button's own mouse down closes it,
            // which after a hide here would instead reopen it.
            if (focusedControl == null || (!_controlsToMonitorFocus.ContainsKey(focusedControl.Handle) &&
                (focusedControl != ParentToolBar || ParentToolBar.GetButtonAtPoint(ParentToolBar.PointToClient(Cursor.Position)) != this)))
            {
                HideDropDown();
            }
        }
    }

    /// <summary>
    ///  Event data for the BeforeDropDownShown event of ToolBarDropDownButton.
    /// </summary>
    public class ToolBarDropDownEventArgs : EventArgs
    {
        // Members
        private bool _handled;

        public ToolBarDropDownEventArgs()
        {
        }


        /// <summary>
        /// Determines if the event has been handled by the user.
        /// </summary>
        public bool Handled
        {
            get
            {
                return _handled;
            }
            set
            {
                _handled = value;
            }
        }
    }
}
