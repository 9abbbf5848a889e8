/*
 * Pairs an item, held as an untyped object that handlers must cast, with a mouse button; both are
 * read-only once constructed.
 */
using System;


namespace Melmedex.UI.Toolkit
{
    public class ItemDragEventArgs : EventArgs
    {
        private object _item;
        private MouseButton _button;

        public ItemDragEventArgs(object item, MouseButton button)
        {
            _item = item;
            _button = button;
        }
        public object Item
        {
            get { return _item; }
        }
        public MouseButton Button
        {
            get { return _button; }
        }
    }
}
