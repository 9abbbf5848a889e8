/*
 * Builds a dialog that draws and handles its own resizable border. The constructor lays out a 3x3
 * grid: the outer cells hold eight Resizer controls and the centre holds an inner panel that
 * receives the caller's content. Dragging a Resizer computes new bounds for the dialog through
 * DoRelocationAndResize. Maximizing is done by hand: the current bounds and maximum size are
 * saved, the dialog is sized to the working area of its screen, and restoring writes the saved
 * values back. While the dialog is maximized, the geometry setters update the saved values instead
 * of the window, so they take effect on restore.
 */
namespace Melmedex.UI.Toolkit
{
    using Melmedex.UI.Toolkit.Drawing;
    using System;

    public class CustomDialog : Dialog
    {
        private TableLayoutPanelObsolete _tableLayout;
        private UserControl _innerPanel;
        /// <summary>
        /// This is the width of the border rows and columns: 5 under Qt and 3 otherwise. It is set
        /// once in the constructor.
        /// </summary>
        private int BORDER_THICKNESS;
        /// <summary>
        /// These are the smallest sizes a border drag can produce. DoRelocationAndResize clamps
        /// both the moving edge and the final size to them.
        /// </summary>
        private const int MIN_WIDTH = 120;
        private const int MIN_HEIGHT = 30;
        /// <summary>
        /// True while values saved by MaximizeDialog are waiting to be restored. It is kept apart
        /// from _WinState, which a Minimized request can change without clearing this flag.
        /// </summary>
        private bool _IsMaximized;
        /// <summary>
        /// Holds the bounds and maximum size to restore when leaving the maximized state. The
        /// geometry setters also write here while the dialog is maximized.
        /// </summary>
        private Melmedex.UI.Toolkit.Drawing.Rectangle _oldBounds;
        private Size _oldMaxSize;
        /// <summary>
        /// This is the value the WindowState getter reports. The base window's own state stays
        /// Normal while this says Maximized.
        /// </summary>
        private WindowState _WinState;

        public CustomDialog()
        {
            if (Application.IsUsingQt)
            {
                BORDER_THICKNESS = 5;
            }
            else
            {
                BORDER_THICKNESS = 3;
            }
            // Goes through base because this class's Style setter always throws
            // NotSupportedException, which fixes the style at ShowInTaskbar.
            base.Style = DialogStyle.ShowInTaskbar;
            this._tableLayout = new TableLayoutPanelObsolete();
            // Rows and columns are each laid out as border, fill, border: two fixed
            // BORDER_THICKNESS tracks around a 100-percent track.
            this._tableLayout.AddRow(SizeType.AbsoluteSize, BORDER_THICKNESS);
            this._tableLayout.AddRow(SizeType.PercentSize, 100);
            this._tableLayout.AddRow(SizeType.AbsoluteSize, BORDER_THICKNESS);
            this._tableLayout.AddColumn(SizeType.AbsoluteSize, BORDER_THICKNESS);
            this._tableLayout.AddColumn(SizeType.PercentSize, 100);
            this._tableLayout.AddColumn(SizeType.AbsoluteSize, BORDER_THICKNESS);
            // SetCell takes the row first and then the column: (0,1) is the top edge, (1,0) the
            // left edge and (2,2) the bottom-right corner.
            this._tableLayout.SetCell(new TopLeftResizer(this), 0, 0);
            this._tableLayout.SetCell(new TopResizer(this), 0, 1);
            this._tableLayout.SetCell(new TopRightResizer(this), 0, 2);
            this._tableLayout.SetCell(new LeftResizer(this), 1, 0);
            this._tableLayout.SetCell(new RightResizer(this), 1, 2);
            this._tableLayout.SetCell(new BottomLeftResizer(this), 2, 0);
            this._tableLayout.SetCell(new BottomResizer(this), 2, 1);
            this._tableLayout.SetCell(new BottomRightResizer(this), 2, 2);
            this._innerPanel = new UserControl();
            // The centre cell (1,1) holds the inner panel, which is where SetControl puts the
            // caller's content.
            this._tableLayout.SetCell(this._innerPanel, 1, 1);
            this._innerPanel.SizeChanged += new SizeChangedEventDelegate(this._innerPanel_SizeChanged);
            // base.SetControl installs the grid itself, because this class's override would put it
            // inside the inner panel instead.
            base.SetControl(this._tableLayout);
        }

        /// <summary>
        /// Stretches the content to fill the panel, but only when the panel has exactly one child,
        /// as SetControl leaves it. With zero children, or several added through Controls, nothing
        /// is resized.
        /// </summary>
        private void _innerPanel_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            if (this._innerPanel.Controls.Count == 1)
            {
                this._innerPanel.Controls[0].Bounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(new Point(0, 0), this._innerPanel.Size);
            }
        }

        /// <summary>
        /// Only Minimized reaches the base window state. Maximized keeps the base at Normal and
        /// resizes the dialog by hand, and Normal restores the saved geometry. Any other value
        /// falls through the switch and changes nothing.
        /// </summary>
        private void ChangeWindowState(WindowState state)
        {
            switch (state)
            {
                case WindowState.Minimized:
                    base.WindowState = state;
                    // Minimizing leaves _IsMaximized as it is, so a later Normal request still
                    // restores the bounds saved before a maximize.
                    this._WinState = state;
                    break;

                case WindowState.Maximized:
                    base.WindowState = WindowState.Normal;
                    // _WinState is updated after MaximizeDialog. While it does not yet say
                    // Maximized, the Bounds and MaximumSize setters inside MaximizeDialog reach
                    // the base window instead of overwriting the saved values.
                    this.MaximizeDialog();
                    this._WinState = state;
                    break;

                case WindowState.Normal:
                    // Here the order is reversed: _WinState leaves Maximized first, so
                    // RestoreDilaog's Bounds and MaximumSize assignments reach the window rather
                    // than the saved fields.
                    this._WinState = state;
                    this.RestoreDilaog();
                    break;
            }
        }

        private void MaximizeDialog()
        {
            // This guard stops a second maximize from saving the already maximized bounds over the
            // real ones.
            if (!this._IsMaximized)
            {
                this._oldBounds = this.Bounds;
                this._oldMaxSize = this.MaximumSize;
                // The screen is picked from the dialog's centre point, so a dialog spanning two
                // screens maximizes on the one that holds its centre.
                Screen device = Screen.FindScreenFromPoint(this.Bounds.CenterPoint);
                this.MaximumSize = device.Bounds.Size;
                this.Bounds = device.WorkingArea;
                this._IsMaximized = true;
            }
        }

        private void RestoreDilaog()
        {
            // Skipped unless the dialog is maximized, so saved bounds from an earlier maximize are
            // not applied then.
            if (this._IsMaximized)
            {
                this.Bounds = this._oldBounds;
                this.MaximumSize = this._oldMaxSize;
            }
            // Runs even when the dialog is not maximized, so a restore from Minimized sets the
            // base window back to Normal.
            base.WindowState = WindowState.Normal;
            this._IsMaximized = false;
        }

        /// <summary>
        /// Replaces any existing content. The panel is cleared first, leaving ctrl as its only
        /// child, so _innerPanel_SizeChanged stretches it on the panel's next size change.
        /// </summary>
        public override void SetControl(Control ctrl)
        {
            this._innerPanel.Controls.Clear();
            this._innerPanel.Controls.Add(ctrl);
        }

        /// <summary>
        /// Returns the inner panel's collection, not the dialog's own controls. Adding a second
        /// child here stops the automatic fill.
        /// </summary>
        public ControlCollection Controls
        {
            get
            {
                return this._innerPanel.Controls;
            }
        }

        public override DialogStyle Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // Always throws, because the style is fixed in the constructor through base.Style.
                throw new NotSupportedException();
            }
        }

        public override WindowState WindowState
        {
            get
            {
                return this._WinState;
            }
            set
            {
                // Routed through ChangeWindowState, so the getter returns the requested state even
                // though the base window stays Normal while maximized.
                this.ChangeWindowState(value);
            }
        }

        public override Melmedex.UI.Toolkit.Drawing.Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                // While maximized, a new location only moves the saved bounds and keeps their
                // size, so the window moves on restore. Reading Location still returns the
                // maximized window's position.
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(value, this._oldBounds.Size);
                }
                else
                {
                    base.Location = value;
                }
            }
        }

        public override int Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(this._oldBounds.X, value, this._oldBounds.Width, this._oldBounds.Height);
                }
                else
                {
                    base.Top = value;
                }
            }
        }

        public override int Left
        {
            get
            {
                return base.Left;
            }
            set
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(value, this._oldBounds.Y, this._oldBounds.Width, this._oldBounds.Height);
                }
                else
                {
                    base.Left = value;
                }
            }
        }

        public override Size ClientSize
        {
            get
            {
                return base.ClientSize;
            }
            set
            {
                // The client size is stored as the saved bounds' size, the same way Size is
                // handled below.
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(this._oldBounds.Location, value);
                }
                else
                {
                    base.ClientSize = value;
                }
            }
        }

        public override Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
        {
            get
            {
                return base.Bounds;
            }
            set
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    // The whole value replaces the saved bounds. RestoreDilaog's own Bounds
                    // assignment runs after _WinState has left Maximized, so it is not caught
                    // here.
                    this._oldBounds = value;
                }
                else
                {
                    base.Bounds = value;
                }
            }
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(this._oldBounds.X, this._oldBounds.Y, this._oldBounds.Width, value);
                }
                else
                {
                    base.Height = value;
                }
            }
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Example: with saved bounds (10, 20, 300, 200), setting Width to 500 while
                // maximized saves (10, 20, 500, 200). The visible window keeps its maximized size
                // until it is restored.
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(this._oldBounds.X, this._oldBounds.Y, value, this._oldBounds.Height);
                }
                else
                {
                    base.Width = value;
                }
            }
        }

        public override Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldBounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(this._oldBounds.Location, value);
                }
                else
                {
                    base.Size = value;
                }
            }
        }

        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                // MaximumSize is deferred the same way: while maximized, the value is kept for
                // restore, because the window's current maximum is the screen size set by
                // MaximizeDialog.
                if (this.WindowState == WindowState.Maximized)
                {
                    this._oldMaxSize = value;
                }
                else
                {
                    base.MaximumSize = value;
                }
            }
        }

        /// <summary>
        /// The bottom-left corner moves the left edge (doX) and resizes both width and height,
        /// keeping the top and right edges fixed.
        /// </summary>
        private class BottomLeftResizer : CustomDialog.Resizer
        {
            public BottomLeftResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeNESW;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    this.DoRelocationAndResize(args.GlobalLocation, true, false, true, true);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                // Draws a white line just inside the left edge, then grey and dark grey lines
                // along the bottom, matching what the edge pieces draw on their own sides.
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.White, 1, 0, 1, size.Height);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.Gray, 1, size.Height - 2, size.Width, size.Height - 2);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.DarkGray, 0, size.Height - 1, size.Width, size.Height - 1);
                base.OnPaint(args);
            }
        }

        private class BottomRightResizer : CustomDialog.Resizer
        {
            public BottomRightResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeNWSE;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    this.DoRelocationAndResize(args.GlobalLocation, false, false, true, true);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.Gray, size.Width - 2, 0, size.Width - 2, size.Height);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.Gray, 0, size.Height - 2, size.Width, size.Height - 2);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.DarkGray, size.Width - 1, 0, size.Width - 1, size.Height);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.DarkGray, 0, size.Height - 1, size.Width, size.Height - 1);
                base.OnPaint(args);
            }
        }

        private class BottomResizer : CustomDialog.Resizer
        {
            public BottomResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeVertical;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    this.DoRelocationAndResize(args.GlobalLocation, false, false, false, true);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.Gray, 0, size.Height - 2, size.Width, size.Height - 2);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.DarkGray, 0, size.Height - 1, size.Width, size.Height - 1);
                base.OnPaint(args);
            }
        }

        private class LeftResizer : CustomDialog.Resizer
        {
            public LeftResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeHorizontal;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    // Only the left edge moves, and the width changes by the opposite amount, so
                    // the right edge stays in place.
                    this.DoRelocationAndResize(args.GlobalLocation, true, false, true, false);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.White, 1, 0, 1, size.Height);
                base.OnPaint(args);
            }
        }

        /// <summary>
        /// Base for the eight border pieces. A drag runs from mouse down to mouse up, and each
        /// subclass's OnMouseMove passes its own choice of edges to DoRelocationAndResize.
        /// </summary>
        private class Resizer : UserControl
        {
            /// <summary>
            /// Set by OnMouseDown and cleared by OnMouseUp; subclasses resize only while it is
            /// true.
            /// </summary>
            protected bool _resizing = false;
            protected CustomDialog _parentDialog;

            public Resizer(CustomDialog parentDialog)
            {
                this._parentDialog = parentDialog;
                base.Margins = new Padding(0, 0, 0, 0);
            }

            /// <summary>
            /// Builds new dialog bounds from the pointer's global position. doX or doY moves that
            /// edge to the pointer, clamped so it stops MIN_WIDTH or MIN_HEIGHT short of the
            /// opposite edge. doWidth or doHeight then either changes by the amount the edge moved,
            /// anchoring the far edge, or, when no edge moves, stretches to the pointer. Example:
            /// with X=100 and Width=300, a left drag to X=350 clamps x to 400-120=280, giving a
            /// width of 120. Nothing happens while the dialog is maximized.
            /// </summary>
            protected void DoRelocationAndResize(Melmedex.UI.Toolkit.Drawing.Point currentMouseLocation, bool doX, bool doY, bool doWidth, bool doHeight)
            {
                int x;
                int y;
                int width;
                int height;
                if (this._parentDialog.WindowState != WindowState.Maximized)
                {
                    Melmedex.UI.Toolkit.Drawing.Rectangle bounds = this._parentDialog.Bounds;
                    if (doX)
                    {
                        x = currentMouseLocation.X;
                        if (x > (bounds.Right - MIN_WIDTH))
                        {
                            x = bounds.Right - MIN_WIDTH;
                        }
                    }
                    else
                    {
                        x = bounds.X;
                    }
                    if (doY)
                    {
                        y = currentMouseLocation.Y;
                        if (y > (bounds.Bottom - MIN_HEIGHT))
                        {
                            y = bounds.Bottom - MIN_HEIGHT;
                        }
                    }
                    else
                    {
                        y = bounds.Y;
                    }
                    if (doWidth && doX)
                    {
                        // Keeps the right edge fixed: the width changes by however far the left
                        // edge moved.
                        width = bounds.Width - (x - bounds.X);
                    }
                    else if (doWidth)
                    {
                        // The right edge follows the pointer. A pointer left of the dialog gives a
                        // negative width, which the clamp below raises to MIN_WIDTH.
                        width = currentMouseLocation.X - bounds.X;
                    }
                    else
                    {
                        width = bounds.Width;
                    }
                    if (doHeight && doY)
                    {
                        height = bounds.Height - (y - bounds.Y);
                    }
                    else if (doHeight)
                    {
                        height = currentMouseLocation.Y - bounds.Y;
                    }
                    else
                    {
                        height = bounds.Height;
                    }
                    // This is the final floor. For moved edges the earlier clamp already ensures
                    // it, so it mainly catches the stretching case.
                    if (width < MIN_WIDTH)
                    {
                        width = MIN_WIDTH;
                    }
                    if (height < MIN_HEIGHT)
                    {
                        height = MIN_HEIGHT;
                    }
                    // Bounds is written once, and because the dialog is not maximized here, the
                    // Bounds override passes it straight to the window.
                    this._parentDialog.Bounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(x, y, width, height);
                }
            }

            protected override void OnMouseDown(MouseEventArgs args)
            {
                this._resizing = true;
                base.OnMouseDown(args);
            }

            protected override void OnMouseUp(MouseEventArgs args)
            {
                this._resizing = false;
                base.OnMouseUp(args);
            }
        }

        private class RightResizer : CustomDialog.Resizer
        {
            public RightResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeHorizontal;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    this.DoRelocationAndResize(args.GlobalLocation, false, false, true, false);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.Gray, size.Width - 2, 0, size.Width - 2, size.Height);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.DarkGray, size.Width - 1, 0, size.Width - 1, size.Height);
                base.OnPaint(args);
            }
        }

        private class TopLeftResizer : CustomDialog.Resizer
        {
            public TopLeftResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeNWSE;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    // The top-left corner moves both the left and top edges, so the bottom-right
                    // corner stays fixed.
                    this.DoRelocationAndResize(args.GlobalLocation, true, true, true, true);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.White, 1, 1, 1, size.Height);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.White, 1, 1, size.Width, 1);
                base.OnPaint(args);
            }
        }

        private class TopResizer : CustomDialog.Resizer
        {
            public TopResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeVertical;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    // doY and doHeight together move the top edge while the bottom edge stays
                    // fixed.
                    this.DoRelocationAndResize(args.GlobalLocation, false, true, false, true);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.White, 0, 1, size.Width, 1);
                base.OnPaint(args);
            }
        }

        private class TopRightResizer : CustomDialog.Resizer
        {
            public TopRightResizer(CustomDialog parentDialog) : base(parentDialog)
            {
                base.Cursor = Cursors.SizeNESW;
            }

            protected override void OnMouseMove(MouseEventArgs args)
            {
                if (this._resizing)
                {
                    // The top edge moves and the width stretches to the pointer, which anchors the
                    // bottom-left corner.
                    this.DoRelocationAndResize(args.GlobalLocation, false, true, true, true);
                }
                base.OnMouseMove(args);
            }

            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
            {
                Size size = this.Size;
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.White, 0, 1, size.Width, 1);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.Gray, size.Width - 2, 1, size.Width - 2, size.Height);
                args.Graphics.DrawLine(Melmedex.UI.Toolkit.Drawing.Pens.DarkGray, size.Width - 1, 0, size.Width - 1, size.Height);
                base.OnPaint(args);
            }
        }
    }
}
