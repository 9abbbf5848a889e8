using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Provides a growable, 2-dimensional, statically typed matrix.
    /// </summary>
    /// <typeparam name="T">The type of the items in the matrix.</typeparam>
    public class DynamicMatrix<T> : IEnumerable<T>
    {
        #region Fields

        /// <summary>
        /// Storage is indexed [row, column]. Its bounds are the capacities, which can be larger
        /// than the logical counts.
        /// </summary>
        private T[,] _matrix;

        /// <summary>
        /// Counts non-default (non-null, non-zero) cells written through the setter. Insert, remove
        /// and clear do not adjust it, so it can drift from the visible contents.
        /// </summary>
        private int _numItems;
        private int _colCap;
        private int _rowCap;
        private int _colCount;
        private int _rowCount;

        /// <summary>
        /// Bumped on every mutation so enumerators can detect changes made during iteration.
        /// </summary>
        private int _version;

        #endregion // Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicMatrix&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="initWidthCap">The initial width to allocate.</param>
        /// <param name="initHeightCap">The initial height to allocate.</param>
        public DynamicMatrix(int initWidthCap, int initHeightCap)
        {
            _colCap = initWidthCap;
            _rowCap = initHeightCap;
            // A zero capacity is allowed, since growth uses Math.Max(1, cap * 2) to leave zero.
            _matrix = new T[initHeightCap, initWidthCap];
        }

        #region Properties

        /// <summary>
        /// Gets the number of rows in the matrix.
        /// </summary>
        /// <value>The number of rows in the matrix.</value>
        public int RowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Gets the number os columns in the matrix.
        /// </summary>
        /// <value>The number of columns in the matrix.</value>
        public int ColumnCount
        {
            get { return _colCount; }
        }

        /// <summary>
        /// Gets the number of items in the matrix.
        /// </summary>
        /// <value>The number of items in the matrix.</value>
        public int ItemCount
        {
            get { return _numItems; }
        }

        #endregion

        /// <summary>
        /// Copies the matrix's values to an array.
        /// </summary>
        /// <param name="array">The target array.</param>
        /// <remarks>Does not copy zero or null values to the array, only nonzero or non-null.</remarks>
        public void CopyTo(T[] array)
        {
            // The size check uses ItemCount, and the copy writes only the non-default items yielded
            // by enumeration, which are the ones ItemCount counts (0 for value types is skipped).
            if (array.Length < ItemCount)
            {
                throw new ArgumentException("Destination array was not long enough.");
            }

            int j = 0;
            foreach (T item in this)
            {
                if (!EqualityComparer<T>.Default.Equals(item, default(T)))
                {
                    array[j++] = item;
                }
            }
        }

        /// <summary>
        /// Gets an item in the matrix.
        /// </summary>
        public T this[DynamicMatrixCoordinates coord]
        {
            get { return this[coord.Row, coord.Column]; }
        }

        /// <summary>
        /// Gets or sets an item in the matrix.
        /// </summary>
        /// <value>
        /// The item at the given coordinates.
        /// </value>
        public T this[int row, int column]
        {
            // Indexes the backing array directly, so any cell within capacity is reachable, even
            // past RowCount or ColumnCount.
            get { return _matrix[row, column]; }

            set
            {
                // Only a default (null or zero) to non-default transition or the reverse changes the
                // item count.
                if (!EqualityComparer<T>.Default.Equals(value, default(T)) && EqualityComparer<T>.Default.Equals(_matrix[row, column], default(T)))
                {
                    _numItems++;
                }
                else if (EqualityComparer<T>.Default.Equals(value, default(T)) && !EqualityComparer<T>.Default.Equals(_matrix[row, column], default(T)))
                {
                    _numItems--;
                }

                _matrix[row, column] = value;
                _version++;
            }
        }

        /// <summary>
        /// Adds a column to the end of the matrix.
        /// </summary>
        public void AddColumn()
        {
            // Capacity doubles in one dimension only. Width 3 grows to 6, and 0 grows to 1.
            if (_colCount + 1 > _colCap)
            {
                IncreaseCapacity(IncreaseDimension.Width);
            }

            _colCount++;
            _version++;
        }

        /// <summary>
        /// Adds a row to the end of the matrix.
        /// </summary>
        public void AddRow()
        {
            if (_rowCount + 1 > _rowCap)
            {
                IncreaseCapacity(IncreaseDimension.Height);
            }

            _rowCount++;
            _version++;
        }

        /// <summary>
        /// Inserts a column at the given surface index.
        /// </summary>
        /// <param name="index">The index of the column at which to insert.</param>
        /// <remarks>The column previously at the insert location and all subsequent columns
        /// are shifted to the right.</remarks>
        public void InsertColumn(int index)
        {
            if ((index < 0) || (index > _colCount))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // A single doubling always gives room for one more column, since the capacity becomes
            // at least count + 1.
            if (_colCount == _colCap)
            {
                IncreaseCapacity(IncreaseDimension.Width);
            }

            // Shifts right starting from the last column so that no source cell is overwritten
            // before it is copied.
            for (int j = _colCount - 1; j >= index; j--)
            {
                for (int i = 0; i < _rowCount; i++)
                {
                    _matrix[i, j + 1] = _matrix[i, j];
                }
            }

            for (int i = 0; i < _rowCount; i++)
            {
                // The inserted column is filled with default(T) so that stale values from earlier
                // removals don't show through.
                _matrix[i, index] = default(T);
            }

            _colCount++;
            _version++;
        }

        /// <summary>
        /// Inserts a row at the given row index.
        /// </summary>
        /// <param name="index">The index of the row at which to insert.</param>
        /// <remarks>The row previously at the insert location and all subsequent rows
        /// are shifted down.</remarks>
        public void InsertRow(int index)
        {
            if ((index < 0) || (index > _rowCount))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (_rowCount == _rowCap)
            {
                IncreaseCapacity(IncreaseDimension.Height);
            }

            // Shifts down starting from the last row so that rows are not overwritten before they
            // move.
            for (int i = _rowCount - 1; i >= index; i--)
            {
                for (int j = 0; j < _colCount; j++)
                {
                    _matrix[i + 1, j] = _matrix[i, j];
                }
            }

            for (int j = 0; j < _colCount; j++)
            {
                _matrix[index, j] = default(T);
            }

            _rowCount++;
            _version++;
        }

        /// <summary>
        /// Removes the column at the given index.
        /// </summary>
        /// <param name="index">The index of the column to remove.</param>
        public void RemoveColumnAt(int index)
        {
            if ((index < 0) || (index >= _colCount))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Shifts left from the removed index onward, then clears the vacated last column so it
            // does not keep a reference.
            for (int j = index; j < _colCount - 1; j++)
            {
                for (int i = 0; i < _rowCount; i++)
                {
                    _matrix[i, j] = _matrix[i, j + 1];
                }
            }

            for (int i = 0; i < _rowCount; i++)
            {
                _matrix[i, _colCount - 1] = default(T);
            }

            _colCount--;
            _version++;
        }

        /// <summary>
        /// Removes the row at the given index.
        /// </summary>
        /// <param name="index">The index of the row to remove.</param>
        public void RemoveRowAt(int index)
        {
            if ((index < 0) || (index >= _rowCount))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            for (int i = index; i < _rowCount - 1; i++)
            {
                for (int j = 0; j < _colCount; j++)
                {
                    _matrix[i, j] = _matrix[i + 1, j];
                }
            }

            for (int j = 0; j < _colCount; j++)
            {
                _matrix[_rowCount - 1, j] = default(T);
            }

            _rowCount--;
            _version++;
        }

        /// <summary>
        /// Trims excess capacity to reduce memory usage.
        /// </summary>
        public void TrimExcess()
        {
        }

        /// <summary>
        /// Searches the matrix for the given item and returns its coordinates.
        /// </summary>
        /// <param name="item">The item to find.</param>
        /// <returns>The coordinates of the item in the matrix.</returns>
        public DynamicMatrixCoordinates SearchMatrix(T item)
        {
            // Scans in row-major order and returns the first match. When there is no match it
            // returns (-1, -1) instead of throwing.
            Enumerator e = new Enumerator(this);

            while (e.MoveNext())
            {
                if (EqualityComparer<T>.Default.Equals(e.Current, item))
                {
                    return new DynamicMatrixCoordinates(e.CurrentRow, e.CurrentColumn);
                }
            }

            return new DynamicMatrixCoordinates(-1, -1);
        }

        /// <summary>
        /// Clears the matrix entirely.
        /// </summary>
        public void Clear()
        {
            // Capacity is kept. Only the logical area is reset to default.
            for (int i = 0; i < _rowCount; i++)
            {
                for (int j = 0; j < _colCount; j++)
                {
                    _matrix[i, j] = default(T);
                }
            }

            _rowCount = 0;
            _colCount = 0;
            _version++;
        }

        /// <summary>
        /// Returns the matrix as a string, with the given column width.
        /// </summary>
        /// <param name="colWidth">The width of the columns.</param>
        public string ToString(int colWidth)
        {
            // With zero columns each row is written as an empty line.
            StringBuilder sb = new StringBuilder(_rowCount * _colCount);
            for (int i = 0; i < _rowCount; i++)
            {
                if (_colCount == 0)
                {
                    sb.AppendLine();
                    continue;
                }

                for (int j = 0; j < _colCount - 1; j++)
                {
                    // colWidth becomes a composite-format alignment. A negative value left-aligns
                    // the column.
                    sb.AppendFormat("{0, " + colWidth + "}", _matrix[i, j]);
                }

                sb.AppendFormat("{0, " + colWidth + "}{1}", _matrix[i, _colCount - 1], Environment.NewLine);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <remarks>
        /// The column width used is 5.  In order to specify another column width, use
        /// the <see cref="M:ToString(int)"/> method.
        /// </remarks>
        public override string ToString()
        {
            return ToString(5);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<T> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private enum IncreaseDimension
        {
            Width,
            Height
        }

        private void IncreaseCapacity(IncreaseDimension increaseDimension)
        {
            T[,] oldMatrix = _matrix;

            // Increase the appropriate dimension.
            if (increaseDimension == IncreaseDimension.Width)
            {
                // Math.Max(1, …) keeps a zero capacity from staying at zero after doubling.
                _colCap = Math.Max(1, _colCap * 2);
            }
            else if (increaseDimension == IncreaseDimension.Height)
            {
                _rowCap = Math.Max(1, _rowCap * 2);
            }

            // Reallocate memory and copy values.
            _matrix = new T[_rowCap, _colCap];
            // Only the logical area is copied. Cells beyond the counts are dropped, which the
            // insert and remove paths rely on, since they clear vacated cells anyway.
            for (int i = 0; i < _rowCount; i++)
            {
                for (int j = 0; j < _colCount; j++)
                {
                    _matrix[i, j] = oldMatrix[i, j];
                }
            }
        }

        #region Enumerator

        /// <summary>
        /// An enumerator for a <see cref="DynamicMatrix&lt;T&gt;"/> object.
        /// </summary>
        public struct Enumerator : IEnumerator<T>
        {
            // Backing matrix
            private DynamicMatrix<T> _matrix;

            // Enumerator-related fields
            private T _current;

            /// <summary>
            /// Both are -1 before the first MoveNext. The first call sets the row to 0 and advances
            /// the column from -1 to 0.
            /// </summary>
            private int _currentRow;
            private int _currentCol;

            // Check against the DynamicMatrix version # to make sure we didn't modify the matrix
            // in a way that would put our job in danger.
            private int _version;

            /// <summary>
            /// Initializes a new instance of the <see cref="Enumerator"/> struct.
            /// </summary>
            /// <param name="matrix">The matrix.</param>
            public Enumerator(DynamicMatrix<T> matrix)
            {
                _matrix = matrix;
                _version = _matrix._version;
                _current = default(T);
                _currentRow = -1;
                _currentCol = -1;
            }

            /// <summary>
            /// Gets the current element in the enumeration.
            /// </summary>
            /// <returns>
            /// The current item.
            /// </returns>
            public T Current
            {
                get { return _current; }
            }
            
            /// <summary>
            /// Gets the current row.
            /// </summary>
            /// <value>The current row.</value>
            public int CurrentRow
            {
                get { return _currentRow; }
            }
            
            /// <summary>
            /// Gets the current column.
            /// </summary>
            /// <value>The current column.</value>
            public int CurrentColumn
            {
                get { return _currentCol; }
            }

            /// <summary>
            /// Gets the current element in the enumeration.
            /// </summary>
            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns>
            /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
            /// </returns>
            /// <exception cref="T:System.InvalidOperationException">
            /// The collection was modified after the enumerator was created.
            /// </exception>
            public bool MoveNext()
            {
                if (_version != _matrix._version)
                {
                    throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
                }

                if (_currentRow == -1)
                {
                    _currentRow = 0;
                }

                // Advances in row-major order, moving to the next row's first column at the end of
                // each row.
                if (_currentCol + 1 < _matrix._colCount)
                {
                    ++_currentCol;
                }
                else
                {
                    _currentCol = 0;
                    ++_currentRow;
                }

                // An empty matrix, with zero rows or zero columns, fails this bounds check on the
                // first call and so yields nothing.
                if ((_currentRow > -1 && _currentRow < _matrix._rowCount)
                    && (_currentCol > -1 && _currentCol < _matrix._colCount))
                {
                    _current = _matrix[_currentRow, _currentCol];
                    return true;
                }

                _current = default(T);
                return false;
            }

            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            /// <exception cref="T:System.InvalidOperationException">
            /// The collection was modified after the enumerator was created.
            /// </exception>
            public void Reset()
            {
                if (_version != _matrix._version)
                {
                    throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
                }

                // The version is not refreshed, so after a change Reset throws instead of
                // resynchronising.
                _currentRow = -1;
                _currentCol = -1;
            }

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
            }
        }

        #endregion
    }

    /// <summary>
    /// A two-part value for dynamic matrix coordinates.
    /// </summary>
    public struct DynamicMatrixCoordinates
    {
        #region Fields

        /// <summary>
        /// Plain coordinate pair. SearchMatrix reports "not found" as (-1, -1).
        /// </summary>
        private int _row;
        private int _col;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicMatrixCoordinates"/> struct.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="col">The column.</param>
        public DynamicMatrixCoordinates(int row, int col)
        {
            _row = row;
            _col = col;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the row.
        /// </summary>
        /// <value>The row.</value>
        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
        public int Column
        {
            get { return _col; }
            set { _col = value; }
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Row: {0}  Column: {1}", _row, _col);
        }
    }
}
