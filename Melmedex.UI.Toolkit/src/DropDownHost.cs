/*
 * Shows a borderless dialog as a drop-down next to a button inside ParentControl; subclasses
 * supply the parent control, the button rectangle and the wanted rectangle. ShowDropDown fills in
 * a placeholder control if none is set, computes bounds kept on screen, attaches the dialog to the
 * nearest enclosing Window or Dialog and shows it there, raising events before and after.
 * HideDropDown hides it in the same way, and losing activation triggers HideDropDown.
 */
using System;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    internal abstract class DropDownHost : Dialog
    {
        /// <summary>
        /// While this is true, OnDeactivated does not start another hide, so a deactivation raised
        /// during Hide cannot re-enter HideDropDown.
        /// </summary>
        private bool _hiding;
        public event EventDelegate BeforeDropDownShown;
        public event EventDelegate AfterDropDownShown;
        public event EventDelegate BeforeDropDownHidden;
        public event EventDelegate AfterDropDownHidden;

        public DropDownHost()
        {
            // This is only the initial style; a subclass or caller can change it afterwards.
            Style = DialogStyle.NoBorder_SizableAndClosable;
        }

        /// <summary>
        /// Used to find the screen for clamping and as the start of the climb to the owning Window
        /// or Dialog.
        /// </summary>
        protected abstract Control ParentControl { get; }
        /// <summary>
        /// The button's rectangle, which CalculateDropDownBounds uses to flip the drop-down above
        /// the button or to shorten it.
        /// </summary>
        protected abstract Rectangle DropDownButtonBounds { get; }
        protected abstract Rectangle DropDownBounds { get; }
        public Control DropDownControl { get; set; }

        public void ShowDropDown()
        {
            // BeforeDropDownShown fires and the placeholder label is created even when the
            // drop-down is already visible.
            OnBeforeDropDownShown(new EventArgs());
            if (DropDownControl == null)
            {
                DropDownControl = new Label("(No Control Set)") { Alignment = Alignment.Center };
            }
            // An already visible drop-down is left as it is, and AfterDropDownShown is not raised.
            if (this.Visible)
            {
                return;
            }
            SetControl(DropDownControl);
            Rectangle dropDownBounds = CalculateDropDownBounds();
            // Setting Bounds also sets the flag that stops the Show overloads from repositioning
            // by StartLocation, so these computed bounds are kept.
            this.Bounds = dropDownBounds;
            Control w = FindParentWindowOrDialog();
            if (w != null)
            {
                this.Parent = w;
            }
            // The overload is chosen by the owner's type so the native show receives it; with no
            // owner, the plain Show is used.
            if (w is Window)
            {
                Show((Window)w);
            }
            else if (w is Dialog)
            {
                Show((Dialog)w);
            }
            else
            {
                Show();
            }
            // Bounds are applied again if showing changed them.
            if (Bounds != dropDownBounds)
            {
                Bounds = dropDownBounds;
            }
            OnAfterDropDownShown(new EventArgs());
        }

        public void HideDropDown()
        {
            _hiding = true;
            OnBeforeDropDownHidden(new EventArgs());
            Hide();
            OnAfterDropDownHidden(new EventArgs());
            _hiding = false;
        }

        protected bool DropDownShown { get { return this.Visible; } }

        protected virtual void OnBeforeDropDownShown(EventArgs args)
        {
            if (BeforeDropDownShown != null) BeforeDropDownShown(this, args);
        }

        protected virtual void OnAfterDropDownShown(EventArgs args)
        {
            if (AfterDropDownShown != null) AfterDropDownShown(this, args);
        }

        protected virtual void OnBeforeDropDownHidden(EventArgs args)
        {
            if (BeforeDropDownHidden != null) BeforeDropDownHidden(this, args);
        }

        protected virtual void OnAfterDropDownHidden(EventArgs args)
        {
            if (AfterDropDownHidden != null) AfterDropDownHidden(this, args);
        }

        protected override void OnDeactivated(EventArgs args)
        {
            // Unless a hide is already in progress, pending events are processed with
            // Application.DoEvents and the drop-down is hidden; the base handler still raises
            // Deactivated afterwards.
            if (!_hiding)
            {
                Application.DoEvents();
                HideDropDown();
            }
            base.OnDeactivated(args);
        }

        /// <summary>
        /// Starts from DropDownBounds. If the bottom reaches the screen bottom, it tries to place
        /// the drop-down fully above the button, then a shortened version on the side with more
        /// room. For example, with the screen spanning 0 to 1000 and the button at 700 to 720:
        /// height 400 moves to Y 300; height 800 has 280 below and 700 above, so it becomes height
        /// 700 at Y 0.
        /// </summary>
        private Rectangle CalculateDropDownBounds()
        {
            Rectangle dropDownBounds = DropDownBounds;
            Rectangle buttonBounds = DropDownButtonBounds;
            Rectangle screenWA = Toolkit.Screen.FindScreenFromControl(ParentControl).WorkingArea;
            if (dropDownBounds.Bottom >= screenWA.Bottom)
            {
                // Try to show dialog above button
                if (((buttonBounds.Top - dropDownBounds.Height) > screenWA.Top))
                    dropDownBounds.Y = buttonBounds.Top - dropDownBounds.Height;
                // Try to show dialog above button but making it shorter
                else
                {
                    int below = screenWA.Bottom - buttonBounds.Bottom;
                    if(buttonBounds.Top - screenWA.Top > below)
                    {
                        dropDownBounds.Height = buttonBounds.Top - screenWA.Top;
                        dropDownBounds.Y = buttonBounds.Top - dropDownBounds.Height;
                    }
                    // Try to show below button making it shorter
                    else
                    {
                        dropDownBounds.Height = screenWA.Bottom - buttonBounds.Bottom;
                        dropDownBounds.Y = buttonBounds.Bottom;
                    }
                }
                
            }
            // A horizontal overflow is only corrected when the outer corner is on no screen, so a
            // drop-down may extend onto an adjacent monitor.
            if ((dropDownBounds.Right > screenWA.Right && Screen.FindScreenFromPoint(new Point(dropDownBounds.Right, dropDownBounds.Y)) == null))
                dropDownBounds.X = screenWA.Right - dropDownBounds.Width;
            else if ((dropDownBounds.X < screenWA.Left && Screen.FindScreenFromPoint(new Point(dropDownBounds.X, dropDownBounds.Y)) == null))
                dropDownBounds.X = screenWA.Left;

            return dropDownBounds;

        }

        /// <summary>
        /// Returns the first Dialog or Window up the Parent chain, or null if there is none or
        /// ParentControl is null.
        /// </summary>
        private Control FindParentWindowOrDialog()
        {
            // Find the parent window or dialog by climbing up the control tree.
            Control c = ParentControl;
            while (c != null && !(c is Dialog) && !(c is Window))
            {
                c = c.Parent;
            }
            return c;
        }
    }
}
