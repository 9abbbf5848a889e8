/*
 * Represents one ListView column without storing its position. Each property finds the header's
 * current index in the owner's Columns, then reads or writes that column in the native widget
 * through the owner's pointer. A header missing from the owner's collection throws
 * InvalidOperationException on that lookup. Tag lives only on the managed side.
 */
using System;
using Melmedex.UI.Toolkit.QTC;
using static Melmedex.UI.Toolkit.QTC.ListView;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public class ListViewColumnHeader : IListViewColumnHeader
    {
        internal ListViewColumnHeader(ListView owner)
        {
            _owner = owner;
        }

        #region IListViewColumnHeader Members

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
        /// <summary>
        /// The native string is copied to a managed string and then freed, so the caller holds only
        /// the copy.
        /// </summary>
        public String Text
        {
            get
            {
                int index = GetIndex();
                IntPtr pText = melviren_qt_ListView_getColumnText(_owner.InternalQtControl, index);
                String text = CustomMarshalers.String.MarshalNativeToManaged(pText) as String;
                CustomMarshalers.String.CleanUpNativeData(pText);
                return text;
            }
            set
            {
                int index = GetIndex();
                melviren_qt_ListView_setColumnText(_owner.InternalQtControl, index, value);
            }
        }
        /// <summary>
        /// Alignment is converted between the toolkit's enum and the Qt value on every get and set.
        /// </summary>
        public Melmedex.UI.Toolkit.HorizontalAlignment TextAlign
        {
            get
            {
                int index = GetIndex();
                return UtilityFunctions.AlignmentFunctions.ConvertQtHorizontalAlignmentToMelvirenHorizontalAlignment(melviren_qt_ListView_getColumnTextAlign(_owner.InternalQtControl, index));
            }
            set
            {
                int index = GetIndex();                
                melviren_qt_ListView_setColumnTextAlign(_owner.InternalQtControl, index, UtilityFunctions.AlignmentFunctions.ConvertMelvirenHorizontalAlignmentToQtHorizontalAlignment(value));
            }
        }
        public int Width
        {
            get
            {
                int index = GetIndex();
                int width;
                melviren_qt_ListView_getColumnWidth(_owner.InternalQtControl, index, out width);
                return width;
            }
            set
            {
                int index = GetIndex();
                melviren_qt_ListView_setColumnWidth(_owner.InternalQtControl, index, value);
            }
        }

        /// <summary>
        /// Native display position reported for the column at this header's index in Columns.
        /// </summary>
        public int VisibleIndex
        {
            get
            {
                int index = GetIndex();
                int vIndex;
                melviren_qt_ListView_getColumnVisibleIndex(_owner.InternalQtControl, index, out vIndex);
                return vIndex;
            }
        }

        /// <summary>
        /// Unlike the other properties, Visible addresses the native header by VisibleIndex rather
        /// than by the index in Columns.
        /// </summary>
        public bool Visible
        {
            get
            {
                bool visible;
                melviren_qt_ListView_getHeaderVisible(_owner.InternalQtControl, VisibleIndex, out visible);
                return visible;
            }
            set
            {               
                melviren_qt_ListView_setHeaderVisible(_owner.InternalQtControl, VisibleIndex, value);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// The header is looked up in the owner's Columns on every call, and -1 becomes
        /// InvalidOperationException.
        /// </summary>
        private int GetIndex()
        {
            int index = _owner.Columns.IndexOf(this);
            if (index < 0)
                throw new InvalidOperationException("ColumnHeader not found in owner's collection.");
            return index;
        }
        #endregion


        private ListView _owner;
        private object _tag;
    }
}
