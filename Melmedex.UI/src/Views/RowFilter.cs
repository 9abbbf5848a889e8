using System;
using System.Collections.Generic;
using Melmedex.Utilities.Collections;
using System.Reflection;
using Melmedex.Core.DataModel;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Criteria that will be used to filter the table rows shown in the view.
    /// For example, if the Table is for a Component, the rows shown should be
    /// filtered based on the interfaces of the active link.
    /// </summary>
    internal abstract class TableViewRowFilter
    {
        /// <summary>
        /// Method, to be defined by derived classes, with logic to determine whether a
        /// row should be visible or not.
        /// </summary>
        /// <param name="tag">Object to be used to make the determination</param>
        /// <param name="currentRow">Row that will be made visible if tag meets the filtering criteria</param>
        internal abstract void FilterItem(object tag, Melmedex.UI.Toolkit.GridViewRow currentRow);

        /// <summary>
        /// Must be called before FilterItem runs for each row. EndFilter only shows rows and never
        /// hides any, so the caller must hide rows first.
        /// </summary>
        internal void BeginFilter()
        {
            _visibleRows.Clear();
        }

        internal void EndFilter()
        {
            foreach (Melmedex.UI.Toolkit.GridViewRow row in _visibleRows)
            {
                row.Visible = true;
            }
        }


        internal virtual void PostProcessGridView(Melmedex.UI.Toolkit.GridView gridView)
        {
            EnsureParentsVisible(gridView);
            EnsureChildrenVisible(gridView);
        }

        #region Private
        protected internal void EnsureChildrenVisible(Melmedex.UI.Toolkit.GridView gridView)
        {
            // Repeats until no row is added, so grandchildren become visible in later passes. A
            // row is added only when its direct parent is already in the visible set.
            bool repeat;
            do
            {
                repeat = false;
                var added = new List<Melmedex.UI.Toolkit.GridViewRow>();
                foreach ( var visibleRow in _visibleRows ) {
                    // Children are assumed to appear below their parent, because only later rows
                    // are scanned.
                    for ( int rowIndex = visibleRow.Index + 1; rowIndex < gridView.RowCount; rowIndex ++ ) {
                        var row = gridView.Rows[rowIndex];
                        if (!row.Visible)
                        {
                            if ((row.AssociatedGroups != null) && (row.AssociatedGroups.MemberOf != null))
                            {
                                // See if this row's direct parent is the visible row
                                var parent = row.AssociatedGroups.MemberOf.Parent;
                                if ((parent != null) && (parent == visibleRow))
                                {
                                    row.Visible = true;
                                    repeat = true;
                                    added.Add(row);
                                }
                            }
                        }
                    }
                }
                // Added after the loop, because the set cannot change while it is being
                // enumerated.
                _visibleRows.AddMany(added);
            } while (repeat);
        }

        protected internal void EnsureParentsVisible(Melmedex.UI.Toolkit.GridView gridView)
        {
            bool repeat;
            do
            {
                repeat = false;
                // Row 0 is never checked as a child, because the loop stops at rowIndex > 0.
                for (int rowIndex = gridView.RowCount - 1; rowIndex > 0; rowIndex--)
                    {
                        var row = gridView.Rows[rowIndex];
                        if ((row.AssociatedGroups != null) && (row.AssociatedGroups.MemberOf != null) && row.Visible)
                        {
                            //If this row is visible, then its parent should be visible too
                            var parent = row.AssociatedGroups.MemberOf.Parent;
                            if ((parent != null) && !parent.Visible)
                            {
                                // Parents are shown directly but not added to _visibleRows.
                                // EnsureChildrenVisible therefore does not expand their other
                                // children.
                                parent.Visible = true;
                                repeat = true;
                                // The scan restarts after every parent is revealed, so the newly
                                // visible parent's own parent is handled on a later pass. Costs
                                // O(n²) rows at worst.
                                break;
                            }
                        }
                    }
            } while (repeat);
        }
        protected Set<Melmedex.UI.Toolkit.GridViewRow> _visibleRows = new Set<Melmedex.UI.Toolkit.GridViewRow>();
        #endregion
    }

    internal class TagBasedTableViewRowFilter : TableViewRowFilter
    {
        internal Set<object> FilterTags;
        internal override void FilterItem(object tag, Melmedex.UI.Toolkit.GridViewRow currentRow)
        {
            //We'll determine if the row should be visible
            bool visible = true;
            //Is there as filter set up?
            if (FilterTags != null && tag != null)
            {
                // Matching uses reflection on a public "DataReference" property, so any tag type
                // that exposes one can match by reference.
                PropertyInfo currentMemberInfo = tag.GetType().GetProperty("DataReference");
                DataReference currentDataReference = null;

                if (currentMemberInfo != null)
                {
                    currentDataReference = currentMemberInfo.GetValue(tag, null) as DataReference;
                }

                visible = false;
                foreach (object filterTag in FilterTags)
                {

                    //See if it's exactly the same object
                    if (filterTag.Equals(tag))
                    {
                        visible = true;
                        break;
                    }
                    else if (currentMemberInfo != null)
                    {
                        //See if the two tags are associated to the same "thing"
                        PropertyInfo filterMemberInfo = filterTag.GetType().GetProperty("DataReference");
                        if (filterMemberInfo != null &&
                            currentDataReference == filterMemberInfo.GetValue(filterTag, null) as DataReference)
                        {
                            visible = true;
                            break;
                        }
                    }
                }
            }

            if (visible)
                _visibleRows.Add(currentRow);
        }
    }
}
