/*
 * Describes one column of a grid block cell collection, along with the ordered list that holds the
 * columns. Width and visibility changes make the owning block invalidate its cached size, while a
 * color band change only refreshes the block. Header text changes re-measure the header row across
 * all columns. CheckWidth fits the width to the header text and to the cells in a row range.
 * Index, position and selection are all derived on demand from the column's place in its owner's
 * list, and empty header text is replaced with a letter name.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Melmedex.UI.Toolkit.Drawing;
using Graphics = Melmedex.UI.Toolkit.Drawing.Graphics;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines a single column in a DiagramGridBlockCellCollection.
    /// Each column has an associated name.
    /// </summary>
    public class DiagramGridBlockColumn
    {
        string _text;
        bool _visible;
        float _width;
        Melmedex.Utilities.Color _colorBand;

        #region Constructors and Destructors; Initialization

        /// <summary>
        /// _owner.Owner is the block whose cells, font, location and cached size the column reads
        /// and updates. A null owner makes most members return early or report -1.
        /// </summary>
        protected DiagramGridBlockCellCollection _owner;

        internal DiagramGridBlockColumn(DiagramGridBlockCellCollection owner, bool setDefaultText)
        {
            _owner = owner;
            _visible = true;
            // New columns are 30 wide until CheckWidth or a caller changes the width.
            _width = 30.0f;

            if (setDefaultText)
            {
                SetDefaultText();
            }
        }

        #endregion

        #region Public Properties

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (value != Text)
                {
                    // Null or empty text is replaced with the default letter name, so a column at
                    // index 2 gets "C". _text is cleared first so that the new name differs from
                    // Text and passes the change check.
                    if (value == null
                        || value.Length == 0)
                    {
                        _text = string.Empty;
                        SetDefaultText();
                    }
                    else
                    {
                        _text = value;
                        OnTextOrFontChanged();
                    }
                }
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;

                    if (_owner != null
                        && _owner.Owner != null)
                    {
                        // Visibility affects the block's layout, so its cached size is invalidated
                        // rather than only redrawn.
                        _owner.Owner.MarkCachedSizeInavlid();
                    }
                }
            }
        }

        public float Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (Width != value)
                {
                    _width = value;

                    if (_owner != null
                        && _owner.Owner != null)
                    {
                        _owner.Owner.MarkCachedSizeInavlid();
                    }
                }
            }
        }

        /// <summary>
        /// The color band for this column.
        /// </summary>
        public Melmedex.Utilities.Color ColorBand
        {
            get
            {
                return _colorBand;
            }
            set
            {
                if (ColorBand != value)
                {
                    _colorBand = value;

                    // A color band does not affect size, so the block is only refreshed.
                    if (_owner != null)
                    {
                        _owner.RefreshBlock();
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether this column is selected or not.
        /// A column is selected if any of its cells is selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                // The check scans every row of the block at this column's index and stops at the
                // first selected cell.
                int colIndex = Index;
                for (int i = 0; i < _owner.Owner.Rows.Count; ++i)
                {
                    if (_owner.Owner.Cells[i, colIndex].Selected)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The index of this column within the DiagramGridBlockCellCollection
        /// </summary>
        public int Index
        {
            get
            {
                if (_owner == null)
                {
                    return -1;
                }

                // IndexOf returns -1 when the column is not in the owner's list.
                return _owner.Columns.IndexOf(this);
            }
        }

        /// <summary>
        /// Calculates and returns the X-coordiante of this column.  X-coordinate is always the coordinate of the origin of this column
        /// </summary>
        internal float XCoordinate
        {
            get
            {
                if (_owner == null)
                {
                    return -1.0f;
                }

                // The first column starts at the block's CellLocation.X. Each later column adds
                // the width of the column before it, skipping that width if the column is hidden.
                // For example, with X=10, column 0 visible and 30 wide, and column 1 hidden and 40
                // wide, column 1 starts at 40 and so does column 2.
                if (Index == 0)
                {
                    PointF location = _owner.Owner.CellLocation;
                    return location.X;
                }

                DiagramGridBlockColumn columnBefore = _owner.Columns[this.Index - 1];
                if (columnBefore.Visible == true)
                {
                    return columnBefore.XCoordinate + columnBefore.Width;
                }
                else
                {
                    return columnBefore.XCoordinate;
                }
            }
        }

        #endregion

        #region Public Methods

        #endregion

        #region Internal Methods

        /// <summary>
        /// A block font change goes through the same header re-measure as a text change.
        /// </summary>
        internal void NotifyOfContainingBlockFontChange()
        {
            OnTextOrFontChanged();
        }

        #endregion

        #region Event Handlers

        void OnTextOrFontChanged()
        {
            // If we aren't attached to our owner, do nothing
            if (_owner == null)
            {
                return;
            }

            // Check the row header height with the new text value
            if (_owner.HeaderRow.CheckHeight(0, _owner.Columns.Count - 1) == false)
            {
                _owner.RefreshBlock();
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The width starts at the header text width plus 20, then grows to the widest preferred
        /// cell width in the given rows; null cells are skipped. For example, header text 12 wide
        /// gives 32, and a cell preferring 106 raises it to 106. The result can also shrink the
        /// column. It returns true only when the width actually changed.
        /// </summary>
        internal virtual bool CheckWidth(int startRow, int endRow)
        {
            // Reject invalid cases
            if (_owner == null
                || _owner.Owner == null
                || _owner.Owner.Font == null)
            {
                return false;
            }

            SizeF headerTextSize = Graphics.MeasureStringWithNonspecificGraphics(_text, _owner.Owner.Font);
            float maxWidthSoFar = headerTextSize.Width + 20.0f;

            int col = this.Index;
            for (int row = startRow; row <= endRow; row++)
            {
                DiagramGridBlockCell cell = _owner.Owner.Cells[row, col];
                if (cell != null)
                {
                    SizeF cellPreferredSize = cell.InternalGetPreferredSize();
                    if (cellPreferredSize.Width > maxWidthSoFar)
                    {
                        maxWidthSoFar = cellPreferredSize.Width;
                    }
                }
            }

            if (Width != maxWidthSoFar)
            {
                Width = maxWidthSoFar;
                return true;
            }

            return false;
        }

        void SetDefaultText()
        {
            if (_owner == null)
            {
                return;
            }

            // The quotient is reduced by 1 after each digit, which makes the letters a base-26
            // numbering with no zero digit. Tracing 27: 27/26 gives 1 remainder 1, "B"; then 0/26
            // gives remainder 0, "A", so the name is "AB". 702 gives "AAA".
            int loc = _owner.Columns.IndexOf(this);

            // The default text for the column is the column index mapped to 
            // the Excel version of the column name.
            // For instance, 0 = A, 25 = Z, 26 = AA
            StringBuilder colName = new StringBuilder();
            int baseRemainder;
            int currBaseValue;
            while (true)
            {
                currBaseValue = System.Math.DivRem(loc, 26, out baseRemainder);
                colName.Insert(0, char.ConvertFromUtf32(65 + baseRemainder));
                loc = currBaseValue - 1;
                
                if (currBaseValue == 0)
                {
                    break;
                }
            }
            
            // Assigning through Text stores the name and runs the header re-measure.
            Text = colName.ToString();
        }

        #endregion
    }
    /// <summary>
    /// An ordered collection of DiagramGridBlockColumns
    /// </summary>
    public class DiagramGridBlockColumnCollection : IEnumerable<DiagramGridBlockColumn>
    {
        /// <summary>
        /// Columns are added only from inside this assembly and none are removed here, so the
        /// insertion order defines each column's Index.
        /// </summary>
        List<DiagramGridBlockColumn> _columns;

        internal DiagramGridBlockColumnCollection()
        {
            _columns = new List<DiagramGridBlockColumn>();
        }

        public int Count
        {
            get
            {
                return _columns.Count;
            }
        }

        public int IndexOf(DiagramGridBlockColumn column)
        {
            return _columns.IndexOf(column);
        }

        public DiagramGridBlockColumn this[int index]
        {
            get
            {
                return _columns[index];
            }
        }

        #region IEnumerable<DiagramGridBlockColumn> Members

        public IEnumerator<DiagramGridBlockColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        internal void Add(DiagramGridBlockColumn column)
        {
            _columns.Add(column);
        }
    }
}
