using System;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a container for the row settings used in the <see cref="TableLayoutPanel"/> control.
    /// </summary>
    [Published]
    public class TableLayoutRow
    {
        private TableLayoutPanel _tableLayoutPanel;
        private TableLayoutSizeType _sizeType;
        private int _value;
        private int _yCoord;
        private int _height;

        internal TableLayoutRow(TableLayoutPanel tableLayoutPanel)
        {
            _tableLayoutPanel = tableLayoutPanel;
            // A new row defaults to percent sizing; rows added through the engine are changed to
            // auto-size afterwards.
            _sizeType = TableLayoutSizeType.Percent;
        }

        /// <summary>
        /// Gets the index of this row.
        /// </summary>
        [Published]
        public int Index
        {
            get
            {
                return _tableLayoutPanel.Rows.IndexOf(this);
            }
        }

        /// <summary>
        /// Gets or sets the type of sizing to use for this row.  The available options are:
        /// - Absolute - with the exact value taken from the Value property
        /// - AutoSize - calculated from the controls contained within this row
        /// - Percent - calculated as a percentage of the table layout container
        /// </summary>
        [Published]
        public TableLayoutSizeType SizeType
        {
            get
            {
                return _sizeType;
            }
            set
            {
                if (value != this.SizeType)
                {
                    _sizeType = value;
                    // Layout runs before the resize so the height used for non-absolute rows is
                    // recalculated first.
                    _tableLayoutPanel.LayoutEngine.PerformLayout();
                    _tableLayoutPanel.LayoutEngine.UpdateControlSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [Published]
        public int Value
        {
            get { return _value; }
            set
            {
                if (value != _value)
                {
                    _value = value;
                    _tableLayoutPanel.LayoutEngine.PerformLayout();
                    _tableLayoutPanel.LayoutEngine.UpdateControlSize();
                }
            }
        }

        internal int YCoord
        {
            get { return _yCoord; }
            set { _yCoord = value; }
        }

        internal int Height
        {
            get { return _height; }
            set { _height = value; }
        }
    }
}
