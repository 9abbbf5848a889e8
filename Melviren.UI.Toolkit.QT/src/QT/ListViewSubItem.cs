/*
 * Wraps one cell of a ListViewItem. Every property first finds this subitem's position in the
 * owner's SubItems collection, then reads or writes the native item at that index. Text, font and
 * colors therefore always come from the native side, and only Tag lives in managed code. After
 * Mirror runs, Text is served from a captured managed string instead. That lasts as long as the
 * captured value is not null.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.Utilities;
using ListViewItemAPI = Melmedex.UI.Toolkit.QTC.ListViewItem;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Represents a subitem of a <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see>.
    /// </summary>
    public class ListViewSubItem : IListViewSubItem
    {
        private ListViewItem _owner;
        private object _tag;

        #region Constructors
        public ListViewSubItem(ListViewItem owner)
        {
            _owner = owner;
        }
        #endregion

        #region Public Methods

        public string Text
        {
            get
            {
                // While a mirrored value is held, the native item is not consulted.
                if (_mirroredTextValue != null)
                    return _mirroredTextValue;

                int index = _owner.SubItems.IndexOf(this);
                IntPtr pString = ListViewItemAPI.melviren_qt_ListViewItem_getSubItemText(_owner.InternalObject, index);
                // The native string is copied into a managed string before its buffer is released.
                // The two calls must stay in this order.
                string text = CustomMarshalers.String.MarshalNativeToManaged(pString) as string;
                CustomMarshalers.String.CleanUpNativeData(pString);
                return text;
            }
            set
            {
                // While mirrored, only the managed copy changes and the native cell keeps its old
                // text. Assigning null here ends mirroring, so the next read goes back to the
                // native item.
                if (_mirroredTextValue != null)
                {
                    _mirroredTextValue = value;
                    return;
                }

                int index = _owner.SubItems.IndexOf(this);
                ListViewItemAPI.melviren_qt_ListViewItem_setSubItemText(_owner.InternalObject, index, value);
            }
        }

        public IFont Font
        {
            get
            {
                float pointSize;
                bool bold;
                bool italic;
                bool strikeout;
                bool underline;

                int index = _owner.SubItems.IndexOf(this);
                // The family name comes back as a native string; size and style flags come through
                // the out parameters.
                IntPtr pFamilyName = ListViewItemAPI.melviren_qt_ListViewItem_getSubItemFont(_owner.InternalObject, index, out pointSize, out bold, out italic, out strikeout, out underline);
                string familyName = CustomMarshalers.String.MarshalNativeToManaged(pFamilyName) as string;
                CustomMarshalers.String.CleanUpNativeData(pFamilyName);

                // Each true flag adds its style bit. Bold and underline set gives FontStyle.Bold |
                // FontStyle.Underline.
                FontStyle fontStyle = (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0) | (strikeout ? FontStyle.Strikeout : 0) | (underline ? FontStyle.Underline : 0);

                return new QT.Drawing.Font(familyName, pointSize, fontStyle);
            }
            set
            {
                // A QT font is rebuilt from the interface values, so any IFont implementation can
                // be passed; its native handle is what the native setter receives.
                FontStyle fontStyle = (value.Bold ? FontStyle.Bold : 0) | (value.Italic ? FontStyle.Italic : 0) | (value.Strikeout ? FontStyle.Strikeout : 0) | (value.Underline ? FontStyle.Underline : 0);
            QT.Drawing.Font qtFont = new QT.Drawing.Font(value.FamilyName, value.PointSize, fontStyle);

                int index = _owner.SubItems.IndexOf(this);
                ListViewItemAPI.melviren_qt_ListViewItem_setSubItemFont(_owner.InternalObject, qtFont.InternalObject, index);
            }
        }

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

        #endregion

        public Color ForeColor
        {
            get
            {
                int red;
                int blue;
                int green;
                int alpha;

                int index = _owner.SubItems.IndexOf(this);
                // The native call returns alpha first, while the Color constructor takes red,
                // green, blue, then alpha. Each byte cast keeps only the low 8 bits.
                ListViewItemAPI.melviren_qt_ListViewItem_getSubItemForeColor(_owner.InternalObject, index, out alpha, out red, out green, out blue);

                return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
            }
            set
            {
                int index = _owner.SubItems.IndexOf(this);
                // Arguments go out in alpha, red, green, blue order to match the native setter.
                ListViewItemAPI.melviren_qt_ListViewItem_setSubItemForeColor(_owner.InternalObject, index, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public Color BackColor
        {
            get
            {
                int red;
                int blue;
                int green;
                int alpha;

                int index = _owner.SubItems.IndexOf(this);
                ListViewItemAPI.melviren_qt_ListViewItem_getSubItemBackColor(_owner.InternalObject, index, out alpha, out red, out green, out blue);

                return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
            }
            set
            {
                int index = _owner.SubItems.IndexOf(this);
                ListViewItemAPI.melviren_qt_ListViewItem_setSubItemBackColor(_owner.InternalObject, index, value.Alpha, value.Red, value.Green, value.Blue);
                Color c = BackColor;
            }
        }

        #region Private Methods

        string _mirroredTextValue;

        /// <summary>
        /// Captures the text read through the Text getter. If a value is already mirrored, the
        /// getter returns that stored value.
        /// </summary>
        internal void Mirror()
        {
            _mirroredTextValue = this.Text;
        }

        #endregion
    }
}
