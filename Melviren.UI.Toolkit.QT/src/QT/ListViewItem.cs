/*
 * Wraps one native Qt list view item and its sub-items. Each item gets an integer ID, stored in
 * the native item, which a static table of weak references maps back to the managed object without
 * keeping it alive. Text and Font come from the sub-item collection and Image goes to the native
 * item. Selected and Checked use the native item until disposal, then values mirrored during an
 * explicit Dispose. Explicit disposal strips the ID; both paths delete the native item.
 */
using System;
using Melmedex.UI.Toolkit.Collections;
using Melmedex.UI.Toolkit.QTC;
using static Melmedex.UI.Toolkit.QTC.ListViewItem;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.QT.Drawing;
using Image = Melmedex.UI.Toolkit.QT.Drawing.Image;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Point = Melmedex.UI.Toolkit.Drawing.Point;

namespace Melmedex.UI.Toolkit.QT
{
    public class ListViewItem : DisposableObject, IListViewItem
    {
        #region Nested class definitions

        /// <summary>
        /// Static table from ID to weak reference, created on first use by any of its methods.
        /// </summary>
        private static class ListViewItemIDFactory
        {
            public static void AssignID(ListViewItem lvi)
            {
                CheckForMapInstance();
                WeakReference wr = new WeakReference(lvi);
                // The ID returned by the table goes into the native item through the ID setter, so
                // the native item must already exist.
                lvi.ID = _idMap.AddItem(wr);
            }
            public static void StripID(ListViewItem lvi)
            {
                CheckForMapInstance();
                _idMap.RemoveItem(lvi.ID);
                // -1 marks the item as having no table entry.
                lvi.ID = -1;
            }
            public static ListViewItem ItemFromID(int id)
            {
                CheckForMapInstance();
                WeakReference wr = _idMap.GetItem(id);

                // An item already collected yields null.
                if (!wr.IsAlive)
                    return null;
                else
                    return wr.Target as ListViewItem;
            }
            static void CheckForMapInstance()
            {
                if (_idMap == null)
                    _idMap = new Id2ObjectList<WeakReference>();
            }

            static Id2ObjectList<WeakReference> _idMap;
        }
        #endregion

        internal ListViewItem()
            : base()
        {
            // Must precede AssignID, whose ID setter writes into this native item.
            _pListViewItem = new_melviren_qt_ListViewItem(_deletedDel);
            _subItems = new ListViewSubItemCollection(this);

            // assign the ID and store this instance in a lookup list that's 
            // accessed from the static 'ListViewItemFromID' method
            ListViewItemIDFactory.AssignID(this);
            InitializeDisposableObject();
        }

        /// <summary>
        /// Finalization takes the non-explicit path: native deletion only, without mirroring or ID
        /// removal.
        /// </summary>
        ~ListViewItem()
        {
            Dispose(false);
        }
        #region IListViewItem Members

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
        public IListViewSubItemCollection SubItems
        {
            get 
            {
                CheckDisposed();
                return _subItems; 
            }
        }
        /// <summary>
        /// The item's text is the first sub-item's text, so the sub-item collection must hold at
        /// least one entry.
        /// </summary>
        public string Text
        {
            get
            {
                CheckDisposed();
                return _subItems[0].Text;
            }
            set
            {
                CheckDisposed();
                _subItems[0].Text = value;
            }
        }
        /// <summary>
        /// Reading returns the first sub-item's font; writing sets every sub-item, so after a set
        /// they all share the value.
        /// </summary>
        public IFont Font
        {
            get
            {
                CheckDisposed();
                return _subItems[0].Font;
            }
            set
            {
                CheckDisposed();
                foreach(IListViewSubItem si in _subItems)
                {
                    (si as ListViewSubItem).Font = value;
                }
            }
        }
        public IImage Image
        {
            get
            {
                CheckDisposed();
                return _image;
            }
            set
            {
                // Only this toolkit's Image is accepted; any other implementation throws
                // ArgumentException, and null clears the image by passing IntPtr.Zero.
                CheckDisposed();
                Image img = value as Image;
                if (img == null && value != null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }
                melviren_qt_ListViewItem_setImage(_pListViewItem, img == null ? IntPtr.Zero : img.InternalObject);
                // The managed object is kept so the getter returns what was set.
                _image = img;
            }
        }
        /// <summary>
        /// Before disposal the value lives only in the native item; once MarkDisposed zeroes the
        /// pointer, get and set use a mirrored field that Dispose fills.
        /// </summary>
        public bool Selected
        {
            get 
            {
                if (_pListViewItem == IntPtr.Zero)
                {
                    return _mirroredSelectedValue;
                }
                bool ret;
                melviren_qt_ListViewItem_getSelected(_pListViewItem, out ret);
                return ret;
            }
            set 
            {
                if (_pListViewItem == IntPtr.Zero)
                {
                    _mirroredSelectedValue = value;
                    return;
                }
                melviren_qt_ListViewItem_setSelected(_pListViewItem, value);
            }
        }
        public bool Checked
        {
            get 
            {
                if (_pListViewItem == IntPtr.Zero)
                {
                    return _mirroredCheckedValue;
                }
                bool ret;
                melviren_qt_ListViewItem_getChecked(_pListViewItem, out ret);
                return ret;
            }
            set
            {
                if (_pListViewItem == IntPtr.Zero)
                {
                    _mirroredCheckedValue = value;
                    return;
                }
                melviren_qt_ListViewItem_setChecked(_pListViewItem, value);
            }
        }

        /// <summary>
        /// Throws after disposal, unlike Selected and Checked.
        /// </summary>
        public void BeginEdit()
        {
            CheckDisposed();
            melviren_qt_ListViewItem_beginEdit(_pListViewItem);
        }
        public void EnsureVisible()
        {
            CheckDisposed();
            melviren_qt_ListViewItem_ensureVisible(_pListViewItem);
        }
        #endregion
        internal IntPtr InternalObject
        {
            get { return _pListViewItem; }
        }

        /// <summary>
        /// Maps an ID read from a native item back to its managed item, or null once that item is
        /// collected.
        /// </summary>
        internal static ListViewItem ListViewItemFromID(int id)
        {
            return ListViewItemIDFactory.ItemFromID(id);
        }

        // Implementation of DispsoableObject

        protected override IntPtr InternalQtDisposableObject 
        {
            get
            {
                return _pListViewItem;
            }
        }        
        /// <summary>
        /// The zeroed pointer tells Selected and Checked to use the mirrored fields.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pListViewItem = IntPtr.Zero;
        }
        /// <summary>
        /// Frees unmanaged objects used by this instance.
        /// </summary>
        /// <param name="explicitCall">True if Dispose() called directly;  false if called via Finalizer.</param>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;

            // Mirroring and StripID read or write the native item, so they must run before the
            // native delete below.
            if (explicitCall)
            {
                // Mirror the item values to keep the behavior consistent
                _mirroredSelectedValue = Selected;
                _mirroredCheckedValue = Checked;
                foreach (ListViewSubItem si in _subItems)
                {
                    si.Mirror();
                }

                ListViewItemIDFactory.StripID(this);
            }

            delete_melviren_qt_ListViewItem(_pListViewItem);
            base.Dispose(explicitCall);
        }
        // === Private properties, methods and data ===
        private int ID
        {
            get
            {
                // The ID lives in the native item, not in a managed field.
                return melviren_qt_ListViewItem_getID(_pListViewItem);
            }
            set
            {
                melviren_qt_ListViewItem_setID(_pListViewItem, value);
            }
        }
        
        private IntPtr _pListViewItem;
        private object _tag;
        private ListViewSubItemCollection _subItems;
        private Image _image;
        private bool _mirroredSelectedValue;
        private bool _mirroredCheckedValue;
    }
}
