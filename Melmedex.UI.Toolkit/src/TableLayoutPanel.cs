#region Using Directives

using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

#endregion // Using Directives

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a panel that places its child controls into a grid specified by rows and columns.  The rows
    /// and columns can be specified via screen/pixel units, auto-sized to the child control, or by percent of
    /// the parent layout panel.
    /// </summary>
    [Published]
    public class TableLayoutPanel : UserControl
    {
        private TableLayoutControlCollection _controlCollection;
        private TableLayoutEngine _layoutEngine;

        private Control _cachedParentFromLastParentChangedEvent;
        private BorderStyle _borderStyle;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableLayoutPanel" /> class.
        /// </summary>
        [Published]
        public TableLayoutPanel()
        {
            _controlCollection = new TableLayoutControlCollection(this);

            _layoutEngine = new TableLayoutEngine(this);

            this.SetLayout(_layoutEngine);

            // Need to set default BorderStyle to None
            _borderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Gets or sets the padding between cells in the table.
        /// </summary>
        [Published]
        public Padding CellPadding
        {
            get { return this.LayoutEngine.CellPadding; }
            set { this.LayoutEngine.CellPadding = value; }
        }

        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                switch (value)
                {
                    case BorderStyle.None:
                    case BorderStyle.FixedThin:
                        break;

                    default:
                        value = BorderStyle.None;
                        break;
                }

                _borderStyle = value;
            }
        }

        /// <summary>
        /// Gets the collection of controls that are contained in the <see cref="TableLayoutPanel"/>.
        /// </summary>
        [Published]
        public TableLayoutControlCollection Controls { get { return _controlCollection; } }

        /// <summary>
        /// Gets the collection of rows defined in the <see cref="TableLayoutPanel"/>.
        /// </summary>
        [Published]
        public TableLayoutRowCollection Rows { get { return _layoutEngine.Rows; } }

        /// <summary>
        /// Gets the collection of columns defined in the <see cref="TableLayoutPanel"/>.
        /// </summary>
        [Published]
        public TableLayoutColumnCollection Columns { get { return _layoutEngine.Columns; } }

        /// <summary>
        /// Gets the minimum size needed to fully contain the controls within the <see cref="TableLayoutPanel"/>.
        /// </summary>
        [Published]
        public override Size PreferredSize
        {
            get
            {
                int width = 0;
                foreach (TableLayoutColumn column in Columns)
                {
                    if (column.SizeType == TableLayoutSizeType.Absolute)
                    {
                        width += column.Value;
                    }
                    else
                    {
                        // Percent columns are measured as if auto-sized, since the preferred size
                        // has no free space to share out.
                        width += Columns.DetermineAutoSizeColumnWidth(column, true /*treatPercentageColumnsAsAutoSize*/);
                    }
                }
                int height = 0;
                foreach (TableLayoutRow row in Rows)
                {
                    if (row.SizeType == TableLayoutSizeType.Absolute)
                    {
                        height += row.Value;
                    }
                    else
                    {
                        height += Rows.DetermineAutoSizeRowHeight(row, true, false);
                    }
                }
                // need adjustment for row lines
                height += 1;

                return new Size(width, height);
            }
        }

        // Need to handle layout suspension, otherwise the handlers attached to the SizeChanged event of the parent control will cause infinite
        // recursion
        //
        [Published]
        public override int GetPreferredHeightForWidth(int width)
        {
            // Suspending stops the resizes caused by the temporary column setup from running
            // layout and firing the parent's size handlers again.
            SuspendLayout();

            // Columns are set up for the width asked about so the row heights depend on it; they
            // are set up again for the real width before returning.
            Columns.SetupColumns(false, width);
            int prefHeight = 0;
            foreach (TableLayoutRow row in Rows)
            {
                if (row.SizeType == TableLayoutSizeType.Absolute)
                {
                    prefHeight += row.Value;
                }
                else
                {
                    prefHeight += Rows.DetermineAutoSizeRowHeight(row, true, true);
                }
            }
            // need adjustment for row lines
            prefHeight += 1;

            Columns.SetupColumns(false);

            ResumeLayout();

            return prefHeight;
        }

        /// <summary>
        /// Suspends any layout changes taking place in the <see cref="TableLayoutPanel"/> until
        /// a call to <see cref="ResumeLayout" /> is performed.
        /// </summary>
        [Published]
        public void SuspendLayout()
        {
            _layoutEngine.SuspendLayout();
        }

        /// <summary>
        /// Resumes any layout changes taking place in the <see cref="TableLayoutPanel"/> once a call to
        /// <see cref="SuspendLayout" /> has been performed.
        /// </summary>
        [Published]
        public void ResumeLayout()
        {
            _layoutEngine.ResumeLayout();
        }

        internal TableLayoutEngine LayoutEngine { get { return _layoutEngine; } }

        [Published]
        protected override void OnParentChanged(EventArgs args)
        {
            // Cache the value of the parent, as we may need to remove references to it when it's parent changes
            // after this call
            //
            base.OnParentChanged(args);

            // The handler is removed from the former scroll area parent so it stops resizing this
            // panel.
            if (_cachedParentFromLastParentChangedEvent != null && _cachedParentFromLastParentChangedEvent is ScrollArea)
            {
                _cachedParentFromLastParentChangedEvent.SizeChanged -= ParentSizeChanged_ParentIsScrollArea;
            }

            if (this.Parent is ScrollArea)
            {
                // hook up to parent's size changed
                this.Parent.SizeChanged += ParentSizeChanged_ParentIsScrollArea;

                // update us
                this.LayoutEngine.PerformLayout(true);
                this.LayoutEngine.UpdateControlSize(true);
            }

            _cachedParentFromLastParentChangedEvent = Parent;
        }

        // Rows are measured from the children's shown state, which a table built before its window
        // existed did not have: lay it out again once shown.
        protected override void OnVisibilityChanged(EventArgs args)
        {
            base.OnVisibilityChanged(args);
            this.LayoutEngine.PerformLayout();
            this.LayoutEngine.UpdateControlSize();
        }

        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);

            if (this.BorderStyle == BorderStyle.FixedThin)
            {
                // The border rectangle is one unit smaller than the panel so its right and bottom
                // edges are drawn inside the bounds.
                ClassicTheme.DrawBorderFixed(args.Graphics, new Rectangle(Point.Empty, Size.Subtract(this.Size, new Size(1, 1))));
            }
        }

        private void ParentSizeChanged_ParentIsScrollArea(object sender, SizeChangedEventArgs args)
        {
            this.LayoutEngine.UpdateControlSize(true);
        }
    }
}
