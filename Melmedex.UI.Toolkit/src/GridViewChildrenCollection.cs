/*
 * Holds a group's child rows in a list, setting each row's group membership to the owning group on
 * add and to null on remove. Adding a row not already present appends it, asks the row's ParentOf
 * (when set) to recheck its hierarchy level, and marks the cached sizes of the cells in that row
 * invalid.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    public class GridViewChildrenCollection : IEnumerable<GridViewRow>
    {
        private GridViewGroup _group;
        private List<GridViewRow> _children;

        internal GridViewChildrenCollection(GridViewGroup owner)
        {
            _group = owner;
            _children = new List<GridViewRow>();
        }
        
        public int Count 
        {
            get 
            {
                return _children.Count;
            }
        }

        public void Add(GridViewRow row)
        {
            // Membership is set before the duplicate check, so re-adding an existing row still
            // assigns it to this group but changes nothing else.
            row.AssociatedGroups.InternalSetMemberOf = _group;
            if (!_children.Contains(row))
            {
                _children.Add(row);

                if (row.AssociatedGroups.ParentOf != null)
                {
                    row.AssociatedGroups.ParentOf.CheckHierarchyLevel();
                }

                this.MarkCachedCellSizesInRowInvalid(row);
            }
        }

        public void AddRange(GridViewRow[] rows)
        {
            foreach (GridViewRow row in rows)
            {
                Add(row);
            }
        }

        public void Remove(GridViewRow row)
        {
            // Membership is cleared and ParentOf is rechecked even when the row was not in the
            // list.
            row.AssociatedGroups.InternalSetMemberOf = null;
            _children.Remove(row);

            if (row.AssociatedGroups.ParentOf != null)
            {
                row.AssociatedGroups.ParentOf.CheckHierarchyLevel();
            }
        }

        public GridViewRow this[int index]
        {
            get
            {
                return _children[index];
            }
        }

        public IEnumerator<GridViewRow> GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Walks every column at the row's index in its parent grid view, which must be set, and
        /// skips empty coordinates. A cell spanning several columns is marked once per column it
        /// covers.
        /// </summary>
        private void MarkCachedCellSizesInRowInvalid(GridViewRow row)
        {
            GridView gridView = row.ParentGridView;
            int rowIndex = row.Index;

            int numColumns = gridView.ColumnCount;
            for ( int colIndex = 0; colIndex < numColumns; ++colIndex )
            {
                GridViewCell cell = gridView.Cells[rowIndex, colIndex];
                if (cell != null) cell.MarkCachedSizeInvalid();
            }
        }
    }
}
