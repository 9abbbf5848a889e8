/*
 * Event data for a proposed edit to a diagram item. Only code in this assembly can create it, and
 * the item and new value are fixed at that point.
 */
using System;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit
{
    public class DiagramItemEditEventArgs : EventArgs
    {
        private IDiagramEditableItem _item;
        private object _value;
        private bool _cancel;

        internal DiagramItemEditEventArgs(IDiagramEditableItem item, object value)
        {
            this._item = item;
            this._value = value;
        }

        public IDiagramEditableItem Item
        {
            get
            {
                return this._item;
            }
        }

        /// <summary>
        /// CancelEdit starts as false and is the one writable member, so a handler can set it to
        /// mark the edit as cancelled.
        /// </summary>
        public bool CancelEdit
        {
            get
            {
                return this._cancel;
            }
            set
            {
                this._cancel = value;
            }
        }

        public object Value
        {
            get
            {
                return this._value;
            }
        }
    }
}
