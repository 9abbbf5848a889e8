/*
 * Keeps the ordered list of tabs that belong to one Palette and stacks them vertically inside it.
 * Add and Insert first point a tab at the owner, then call the tab's MarkTabDirty(true), which
 * calls back into SetLocations from that tab's index. SetLocations places each tab just below the
 * previous tab's bottom and reports the last tab's bottom-right corner to the owner as the child
 * area size. With no owner, changes to the list cause no layout or repaint.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Melmedex.UI.Toolkit
{
    public class PaletteTabCollection : IEnumerable<PaletteTab>
    {
        #region Constructors

        public PaletteTabCollection()
        {
            _tabs = new List<PaletteTab>();
        }

        public PaletteTabCollection(Palette owner) : this()
        {
            _owner = owner;
        }

        #endregion

        #region Properties

        public int Count { get { return _tabs.Count; } }

        #endregion

        #region Public Methods

        public void Add(PaletteTab tab)
        {
            _tabs.Add(tab);
            // ParentPalette must be set before MarkTabDirty, which returns at once while a tab has
            // no parent.
            tab.ParentPalette = _owner;
            tab.MarkTabDirty(true);
        }

        public void Insert(int index, PaletteTab tab)
        {
            _tabs.Insert(index, tab);
            tab.ParentPalette = _owner;
            tab.MarkTabDirty(true);
        }

        public void Remove(PaletteTab tab)
        {
            int tabIndex = _tabs.IndexOf(tab);
            if (tabIndex < 0)
                return;

            _tabs.Remove(tab);
            tab.ParentPalette = null;
            // After removal tabIndex refers to the tab that followed, so only tabs from there down
            // move. If the last tab was removed the loop is skipped but the size is still updated;
            // if the list is now empty the owner gets an empty size.
            SetLocations(tabIndex);

            if (_owner != null)
                _owner.Invalidate();
        }

        public int IndexOf(PaletteTab item)
        {
            return _tabs.IndexOf(item);
        }

        public PaletteTab this[int index]
        {
            get { return _tabs[index]; }
        }

        public void Clear()
        {
            _tabs.Clear();
            if (_owner != null)
                _owner.Invalidate();
        }

        public IEnumerator<PaletteTab> GetEnumerator()
        {
            return _tabs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Internal Methods

        internal Palette Owner
        {
            get { return _owner; }
            set
            {
                // Assigning a new owner relinks every tab but does not lay them out again.
                if (value != Owner)
                {
                    _owner = value;
                    foreach (PaletteTab tab in _tabs)
                        tab.ParentPalette = _owner;
                }
            }
        }

        internal void Dispose()
        {
            foreach (PaletteTab tab in _tabs)
            {
                tab.Dispose();
            }
            // The list is gone after this call, so the collection must not be used afterwards.
            _tabs = null;
        }

        /// <summary>
        /// Performs hit detection on all contained tabs.
        /// </summary>
        /// <param name="pt">PointF to hit test tabs against.</param>
        /// <returns>A tab that was hit or null if none was hit.</returns>
        internal PaletteTab GetTabAtPoint(Melmedex.UI.Toolkit.Drawing.PointF pt)
        {
            // Tabs are tested in list order, and the first whose HitDetect is not None wins.
            foreach (PaletteTab tab in _tabs)
            {
                if (tab.HitDetect(pt) != PaletteHitResult.None)
                    return tab;
            }
            return null;
        }

        /// <summary>
        /// Sets the locations of each tab in this pallette.
        /// </summary>
        internal void SetLocations(int startingTabIndex)
        {
            // A negative index also comes from a tab with no parent, whose Index is -1.
            if (startingTabIndex < 0 || Owner == null)
                return;

            if (_tabs.Count == 0)
            {
                // No location offset means the Owner should completely
                //  clear itself out.
                Owner.SetChildControlSize(Melmedex.UI.Toolkit.Drawing.Size.Empty);
                return;
            }

            Melmedex.UI.Toolkit.Drawing.Point tabLocationBase = new Melmedex.UI.Toolkit.Drawing.Point(LEFT_OFFSET, TOP_OFFSET);
            // Tabs above startingTabIndex keep their places; for example, if tab 0 spans rows 1 to
            // 25, tab 1 starts at (1, 25).
            if (startingTabIndex != 0)
                tabLocationBase = new Melmedex.UI.Toolkit.Drawing.Point(LEFT_OFFSET, _tabs[startingTabIndex - 1].Bounds.Bottom);

            for (int tabIndex = startingTabIndex; tabIndex < _tabs.Count; ++tabIndex)
            {
                _tabs[tabIndex].SetLocation(tabLocationBase);
                tabLocationBase = new Melmedex.UI.Toolkit.Drawing.Point(LEFT_OFFSET, _tabs[tabIndex].Bounds.Bottom);
            }

            PaletteTab lastTab = _tabs[Count - 1];
            // The child area is sized from the last tab only, on the assumption that it lies
            // lowest.
            Owner.SetChildControlSize(new Melmedex.UI.Toolkit.Drawing.Size(lastTab.Bounds.Right, lastTab.Bounds.Bottom));
        }

        #endregion

        #region Private Members

        private List<PaletteTab> _tabs;
        private Palette _owner;
        private const int TOP_OFFSET = 1;
        private const int LEFT_OFFSET = 1;

        #endregion

    }
}
