using System.Collections;
using Melmedex.UI.Toolkit.Drawing;

using System.Collections.Generic;

namespace Melmedex.UI.Toolkit {
    /// <summary>
    /// Represents a collection of DiagramColumns that are used to place blocks in rows and columns.
    /// </summary>
    public class DiagramColumnCollection : IEnumerable<DiagramColumn> {
        private Diagram _diagram;
        private List<DiagramColumn> _columns;

        internal DiagramColumnCollection(Diagram diagram) {
            _diagram = diagram;
            _columns = new List<DiagramColumn>();
        }

        /// <summary>
        /// Gets the number of columns in this collection
        /// </summary>
        public int Count {
            get {
                return _columns.Count;
            }
        }

        /// <summary>
        /// Gets the zero based index of the specified column
        /// </summary>
        public int IndexOf(DiagramColumn column) {
            return _columns.IndexOf(column);
        }

        /// <summary>
        /// Gets the DiagramColumn object at the specified index.
        /// </summary>
        public DiagramColumn this[int index] {
            get {
                return _columns[index];
            }
        }

        #region IEnumerable

        /// <summary>
        /// Returns an enumerator that can iterate through the column collection.
        /// </summary>
        /// <returns>
        /// A System.Collections.Generic.IEnumerator that can be used to iterate
        /// through the collection.
        /// </returns>
        public IEnumerator<DiagramColumn> GetEnumerator() {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Add appends at the end, so the caller must only add columns lying to the right of the
        /// last one to keep the search valid.
        /// </summary>
        internal void Add(DiagramColumn column) {
            _columns.Add(column);
        }

        internal void Insert(int index, DiagramColumn column) {
            _columns.Insert(index, column);
        }

        internal void RemoveAt(int index) {
            _columns.RemoveAt(index);
        }

        /// <summary>
        /// Returns null instead of throwing when no column contains the point.
        /// </summary>
        internal DiagramColumn GetColumnAtPoint(PointF point) {
            int index = IndexOfColumnAtPoint(point);
            if(index < 0)
                return null;
            else
                return _columns[index];
        }

        /// <summary>
        /// Binary search by X, so columns must stay sorted left to right without overlap; inserting
        /// out of order makes lookups miss. Returns -1 when empty or when the point falls between
        /// or outside columns.
        /// </summary>
        internal int IndexOfColumnAtPoint(PointF point) {
            int low = 0, high = _columns.Count - 1;
            while(low <= high) {
                // Midpoint of two valid indices; with low 2 and high 5 it probes 3.
                int middle = (low + high) / 2;
                DiagramColumn column = _columns[middle];
                // Both edges count as inside, so a point exactly on a shared edge may match either
                // neighbour depending on which one the search probes first.
                float left = column.Location.X, right = left + column.Width;

                if(point.X > right)
                    low = middle + 1;
                else if(point.X < left)
                    high = middle - 1;
                else
                    return middle;
            }
            return -1;
        }
    }
}
