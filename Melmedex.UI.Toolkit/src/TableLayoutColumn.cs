/*
 * Describes one column of a TableLayoutPanel: how it is sized, through SizeType (Percent by
 * default) and Value, and the x coordinate and width kept for PositionControl to place controls.
 * Setting SizeType or Value to a different value runs PerformLayout on the panel's layout engine
 * straight away, and setting the same value does nothing.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class TableLayoutColumn
    {
        private TableLayoutPanel _tableLayoutPanel;
        private TableLayoutSizeType _sizeType;
        private int _value;
        private int _xCoord;
        private int _width;

        internal TableLayoutColumn(TableLayoutPanel tableLayoutPanel)
        {
            _tableLayoutPanel = tableLayoutPanel;

            // Default values.
            _sizeType = TableLayoutSizeType.Percent;
        }

        /// <summary>
        /// Searched for in the panel's Columns on each read, so it follows insertions and removals.
        /// </summary>
        [Published]
        public int Index
        {
            get
            {
                return _tableLayoutPanel.Columns.IndexOf(this);
            }
        }

        [Published]
        public TableLayoutSizeType SizeType
        {
            get { return _sizeType; }
            set
            {
                if (value != SizeType)
                {
                    _sizeType = value;
                    _tableLayoutPanel.LayoutEngine.PerformLayout();
                }
            }
        }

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
                }
            }
        }

        /// <summary>
        /// Plain storage, with no layout triggered on set, unlike SizeType and Value.
        /// </summary>
        internal int XCoord
        {
            get { return _xCoord; }
            set { _xCoord = value; }
        }

        internal int Width
        {
            get { return _width; }
            set { _width = value; }
        }
    }
}
