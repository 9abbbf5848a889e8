/*
 * Provides the native pieces behind toolkit status bar items: InternalStatusBarButton hosts a
 * check box drawn as a button inside a ToolStrip and forwards its properties to that check box,
 * and InternalStatusBarUserItem is a fixed-size status label that raises double-click events.
 */
using System.Drawing;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents a check box to be hosted inside a <see cref="StatusBar"/> control.
    /// </summary>
    internal class InternalStatusBarButton : ToolStripControlHost
    {
        /// <summary>
        /// Appearance.Button draws the check box as a push button that stays pressed while Checked;
        /// the image goes before the text, and the button is never smaller than 24 by 20 pixels.
        /// </summary>
        public InternalStatusBarButton()
            : base(new System.Windows.Forms.CheckBox())
        {
            ButtonControl.Appearance = System.Windows.Forms.Appearance.Button;
            ButtonControl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ButtonControl.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            ButtonControl.UseCompatibleTextRendering = false;
            ButtonControl.MinimumSize = new System.Drawing.Size(24, 20);
        }

        /// <summary>
        /// Control is the check box passed to the base constructor, so this cast yields that check
        /// box.
        /// </summary>
        public System.Windows.Forms.CheckBox ButtonControl
        {
            get { return Control as System.Windows.Forms.CheckBox; }
        }

        // Mono's host disposes its control from the finalizer too, where the check box's paint buffer
        // fails and ends the process: a button removed from the status bar is only disposed when asked.
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, the base cleanup is skipped entirely, so nothing is
            // released here.
            if (disposing)
                base.Dispose(disposing);
        }

        /// <summary>
        /// Reports the check box's own selectability rather than the host item's.
        /// </summary>
        public override bool CanSelect
        {
            get
            {
                return ButtonControl.CanSelect;
            }
        }

        /// <summary>
        /// Checked and CheckState share the check box's state, so setting one changes what the
        /// other reads.
        /// </summary>
        public bool Checked
        {
            get { return ButtonControl.Checked; }
            set { ButtonControl.Checked = value; }
        }

        public System.Windows.Forms.CheckState CheckState
        {
            get { return ButtonControl.CheckState; }
            set { ButtonControl.CheckState = value; }
        }

        public bool Enabled
        {
            get { return ButtonControl.Enabled; }
            set { ButtonControl.Enabled = value; }
        }

        public string Text
        {
            get { return ButtonControl.Text; }
            set { ButtonControl.Text = value; }
        }

        public bool Visible
        {
            get { return ButtonControl.Visible; }
            set { ButtonControl.Visible = value; }
        }

        public int Width
        {
            get { return ButtonControl.Width; }
            set { ButtonControl.Width = value; }
        }

        public int Height
        {
            get { return ButtonControl.Height; }
            set { ButtonControl.Height = value; }
        }

        public System.Drawing.Size Size
        {
            get { return ButtonControl.Size; }
            set { ButtonControl.Size = value; }
        }

        public System.Drawing.Font Font
        {
            get { return ButtonControl.Font; }
            set { ButtonControl.Font = value; }
        }

        public System.Drawing.Image Image
        {
            get { return ButtonControl.Image; }
            set { ButtonControl.Image = value; }
        }

        public System.Drawing.Color BackColor
        {
            get { return ButtonControl.BackColor; }
            set { ButtonControl.BackColor = value; }
        }

        public System.Drawing.Color ForeColor
        {
            get { return ButtonControl.ForeColor; }
            set { ButtonControl.ForeColor = value; }
        }
    }
    /// <summary>
    /// Represents a window panel in a <see cref="StatusBar"/> control.
    /// </summary>
    internal class InternalStatusBarUserItem : ToolStripStatusLabel
    {
        /// <summary>
        /// With AutoSize off, the label keeps the width set on it instead of fitting its text; a
        /// ToolStripItem raises double-clicks only while DoubleClickEnabled is true.
        /// </summary>
        public InternalStatusBarUserItem()
        {
            this.AutoSize = false;
            this.DoubleClickEnabled = true;
        }
    }
}
