/*
 * Event data for cell edits, carrying the cell, a value handlers may replace, the reason for the
 * edit, and a CancelEdit flag that starts false and can be set to reject the edit.
 */
using System;
using static Melmedex.UI.Toolkit.InPlaceEditing.EditEngine;

namespace Melmedex.UI.Toolkit
{
    public class GridViewCellEditEventArgs : EventArgs
    {
        private GridViewCell _cell;
        private object _value;
        private EditReason _reason;
        private bool _cancel;        

        internal GridViewCellEditEventArgs(GridViewCell cell, object value)
        {
            _cell = cell;
            _value = value;
            // Without an explicit reason, the edit is recorded as EditReason.Unknown.
            _reason = EditReason.Unknown;
        }

        internal GridViewCellEditEventArgs(GridViewCell cell, object value, EditReason reason)
        {
            _cell = cell;
            _value = value;
            _reason = reason;
        }

        public GridViewCell Cell
        {
            get
            {
                return _cell;
            }
        }

        public bool CancelEdit
        {
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public EditReason EditReason
        {
            get
            {
                return _reason;
            }
        }
    }

    internal class GridViewAfterCellEditEventArgs : GridViewCellEditEventArgs
    {
        private EndEditReason _reason;

        /// <summary>
        /// An EndEditReason of Unknown maps to EditReason.Unknown, and every other value maps to
        /// ForcedEnd; the end reason itself is kept in _reason.
        /// </summary>
        internal GridViewAfterCellEditEventArgs(GridViewCell cell, object value, EndEditReason reason) :
            base(cell, value, reason != EndEditReason.Unknown ? EditReason.ForcedEnd : EditReason.Unknown)
        {
            _reason = reason;
        }
    }
}
