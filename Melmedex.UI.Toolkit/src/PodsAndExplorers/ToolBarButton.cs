using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using System;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>
    /// Represents a standard push button control on a ToolBar.
    /// </summary>
    public class ToolBarButton : ToolBarButtonBase
    {
        private bool _checkable;
        private bool _checked;

        //=============
        // Constructors
        //=============

        /// <summary>
        /// Creates a new ToolBarButton control.
        /// </summary>
        public ToolBarButton() : this(String.Empty, null)
        {
        }

        /// <summary>
        /// Creates a new ToolBarButton control.
        /// </summary>
        /// <param name="text">Default text for the button.</param>
        public ToolBarButton(string text) : this(text, null)
        {
        }

        /// <summary>
        /// Creates a new ToolBarButton control.
        /// </summary>
        /// <param name="image">Default image for the button.</param>
        public ToolBarButton(Image image) : this(String.Empty, image)
        {
        }

        /// <summary>
        /// Creates a new ToolBarButton control.
        /// </summary>
        /// <param name="text">Default text for the button.</param>
        /// <param name="image">Default image for the button.</param>
        public ToolBarButton(string text, Image image) : base(text, image)
        {
        }

        //============
        // Properties
        //============

        /// <summary>
        /// Whether this button is checkable (defaults to false) - clicking the button
        /// changes the button to "Checked" if true.
        /// </summary>
        public bool Checkable
        {
            get { return _checkable; }

            set
            {
                // Turning Checkable off leaves Checked as it was, so a button can stay drawn as
                // checked while no longer toggling.
                if (this.Checkable != value)
                    _checkable = value;
            }
        }

        /// <summary>
        /// Whether this button is checked (defaults to false).
        /// </summary>
        public bool Checked
        {
            get { return _checked; }

            set
            {
                // can't set Checked if this ToolBarButton isn't checkable
                if (!this.Checkable)
                    return;

                if (value != this.Checked)
                {
                    _checked = value;
                    MarkToolBarButtonDirty();
                }
            }
        }

        //=============================
        //
        // Core Implementation of drawing the button
        //
        //=============================

        /// <summary>
        /// Implementation of painting the button.  Note that the derived class must call
        /// this as a base method in the OnPaint virtual method.
        /// </summary>
        /// <param name="graphics">Graphics device object.</param>
        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (Enabled)
            {
                // Pressed is drawn only while the pointer is still over the button; dragging off
                // shows the plain or checked look instead.
                if (this.MouseDownOnButton && this.MouseOverButton)
                {
                    ToolBarButtonBase.DrawDepressed(graphics, this.Bounds);
                }
                else if (this.MouseOverButton)
                {
                    ToolBarButtonBase.DrawHighlight(graphics, this.Bounds);
                }
                else if (this.Checked)
                {
                    ToolBarButtonBase.DrawChecked(graphics, this.Bounds);
                }
            }

            // Image and text are drawn for disabled buttons too; only the accent is skipped, and
            // DrawImage grays the image.
            if (this.Image != null)
                this.DrawImage(graphics);

            // In image-only mode the text is skipped even though Text is set.
            if (this.DisplayMode == ToolBar.ToolBarDisplayMode.ImageAndText && this.Text.Length != 0)
                this.DrawText(graphics);
        }

        //=============================
        //
        // Mouse up message
        //
        //=============================

        /// <summary>
        /// OnMouseUp event (handles clicking of the button and toggling of the button).
        /// Derived classes that override this
        /// method should call the same method in their base class and then do
        /// whatever is specific to the derived class.
        /// </summary>
        /// <param name="args">Mouse event arguments.</param>
        /// <returns>Always true.</returns>
        protected override bool OnMouseUp(MouseEventArgs args)
        {
            // The base call clears the pressed state first so the repaint after a click no longer
            // shows the button pressed.
            base.OnMouseUp(args);

            if (!this.Enabled)
                return true;

            
            // A click is raised only when the button is released inside its bounds; releasing
            // elsewhere after pressing does nothing.
            if (this.Bounds.Contains(args.Location))
            {
                // The checked state flips before Click fires, so handlers read the new value.
                if (this.Checkable)
                    this.Checked = !this.Checked;

                OnClick(new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// OnClick event.  Derived classes that override this method
        /// should call the same method in their base class or the
        /// Click event won't fire appropriately.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnClick(EventArgs args)
        {
            if (Click != null)
                Click(this, args);
        }

        //======
        // Events
        //======

        /// <summary>
        /// Event that fires when the button is clicked.
        /// </summary>
        public event EventDelegate Click;
    }
}
