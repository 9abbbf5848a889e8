/*
 * Describes one row of a grid block cell collection, along with the ordered list that holds the
 * rows. Height and visibility changes invalidate the owning block's cached size, and a hidden row
 * reports a height of 0. Header text changes re-measure the header column across all rows.
 * CheckHeight fits the height to the header text and to the cells in a column range. Index,
 * vertical position and selection are derived on demand from the row's place in the list, and
 * empty header text is replaced with the 1-based row number.
 */
using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit.Drawing;
using Graphics = Melmedex.UI.Toolkit.Drawing.Graphics;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines a single row in a DiagramGridBlockCellCollection.
    /// Each row has an associated name.
    /// </summary>
    public class DiagramGridBlockRow
    {
        string _text;
        bool _visible;
        float _height;

        #region Constructors and Destructors; Initialization

        /// <summary>
        /// _owner.Owner is the block whose cells, font, location and cached size the row reads and
        /// updates. A null owner makes most members return early or report -1.
        /// </summary>
        protected DiagramGridBlockCellCollection _owner;

        internal DiagramGridBlockRow(DiagramGridBlockCellCollection owner, bool setDefaultText)
        {
            _owner = owner;
            _visible = true;
            // New rows are 20 high until CheckHeight or a caller changes the height.
            _height = 20.0f;
            
            if(setDefaultText)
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
                if(value != Text)
                {
                    // Null or empty text is replaced with the row number. _text is cleared first
                    // so that the number passes the change check in this setter.
                    if(value == null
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
                if (value != _visible)
                {
                    _visible = value;
                    if (_owner != null && _owner.Owner != null)
                    {
                        _owner.Owner.MarkCachedSizeInavlid();
                    }
                }
            }
        }

        public float Height
        {
            get
            {
                // A hidden row reports 0, which keeps _height and lets YCoordinate skip the row.
                if(Visible == false)
                {
                    return 0.0f;
                }
                return _height;
            }
            set
            {
                // The comparison uses the getter, so on a hidden row it compares against 0.
                // Setting 0 there stores nothing, while setting 25 stores 25 for when the row is
                // shown again.
                if(value != Height)
                {
                    _height = value;
                    if (_owner != null && _owner.Owner != null)
                    {
                        _owner.Owner.MarkCachedSizeInavlid();
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether this row is selected or not.
        /// A row is selected if any of its cells is selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                // The check scans every column of the block at this row's index and stops at the
                // first selected cell.
                int rowIndex = Index;
                for (int i = 0; i < _owner.Owner.Columns.Count; ++i)
                {
                    if (_owner.Owner.Cells[rowIndex, i].Selected == true)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The index of this row within the DiagramGridBlockCellCollection
        /// </summary>
        public int Index
        {
            get
            {
                if (_owner == null)
                {
                    return -1;
                }

                // IndexOf returns -1 when the row is not in the owner's list.
                return _owner.Rows.IndexOf(this);
            }
        }

        /// <summary>
        /// Calculates and returns the Y-coordiante of this Row.  Y-coordinate is always the coordinate of the origin of this Row
        /// </summary>
        internal float YCoordinate
        {
            get
            {
                if (_owner == null)
                {
                    return -1.0f;
                }

                // Row 0 starts at the block's CellLocation.Y, and each later row adds the height
                // of the row above. With Y=5 and a visible row 0 that is 20 high, row 1 starts at
                // 25. A hidden row adds nothing, and its Height is 0 as well.
                if (Index == 0)
                {
                    PointF location = _owner.Owner.CellLocation;
                    return location.Y;
                }

                DiagramGridBlockRow rowBefore = _owner.Rows[this.Index - 1];
                if(rowBefore.Visible == true)
                {
                    return rowBefore.YCoordinate + rowBefore.Height;
                }
                else
                {
                    return rowBefore.YCoordinate;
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
            if(_owner == null)
            {
                return;
            }

            // Check the column header width with the new text value
            if(_owner.HeaderColumn.CheckWidth(0, _owner.Rows.Count - 1) == false)
            {
                _owner.RefreshBlock();
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The height starts at the header text height plus 6, then grows to the tallest preferred
        /// cell height in the given columns; null cells are skipped. For example, text 14 high
        /// gives 20, and a text cell preferring 22 raises it to 22. It returns true only when the
        /// height changed.
        /// </summary>
        internal virtual bool CheckHeight(int startColumn, int endColumn)
        {
            // Reject invalid cases
            if(_owner == null
                || _owner.Owner == null
                || _owner.Owner.Font == null)
            {
                return false;
            }

            SizeF headerTextSize = Graphics.MeasureStringWithNonspecificGraphics(_text, _owner.Owner.Font);
            float maxHeightSoFar = headerTextSize.Height + 6.0f;

            int row = this.Index;
            for (int col = startColumn; col <= endColumn; col++)
            {
                DiagramGridBlockCell cell = _owner.Owner.Cells[row, col];
                if (cell != null)
                {
                    SizeF cellPreferredSize = cell.InternalGetPreferredSize();
                    if (cellPreferredSize.Height > maxHeightSoFar)
                    {
                        maxHeightSoFar = cellPreferredSize.Height;
                    }
                }
            }

            if(Height != maxHeightSoFar)
            {
                Height = maxHeightSoFar;
                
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

            int row = _owner.Rows.IndexOf(this);

            // Rows are numbered from 1, so the row at index 0 is labelled "1".
            Text = (row + 1).ToString();
        }

        #endregion
    }

    /// <summary>
    /// An ordered collection of DiagramGridBlockRow objects.
    /// </summary>
    public class DiagramGridBlockRowCollection : IEnumerable<DiagramGridBlockRow>
    {
        /// <summary>
        /// Rows are added only from inside this assembly and none are removed here, so the
        /// insertion order defines each row's Index.
        /// </summary>
        List<DiagramGridBlockRow> _rows;

        internal DiagramGridBlockRowCollection()
        {
            _rows = new List<DiagramGridBlockRow>();
        }

        public int Count
        {
            get
            {
                return _rows.Count;
            }
        }

        public int IndexOf(DiagramGridBlockRow row)
        {
            return _rows.IndexOf(row);
        }

        public DiagramGridBlockRow this[int index]
        {
            get
            {
                return _rows[index];
            }
        }

        #region IEnumerable<DiagramGridBlockRow> Members

        public IEnumerator<DiagramGridBlockRow> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        internal void Add(DiagramGridBlockRow row)
        {
            _rows.Add(row);
        }
    }
}
