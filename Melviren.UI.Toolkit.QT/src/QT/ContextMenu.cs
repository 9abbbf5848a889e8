/*
 * Shows a native menu as a pop-up context menu and holds a callback object. Each Show overload
 * checks for disposal, then passes the inherited native menu pointer and a screen position to the
 * native pop-up call.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using System;
using ContextMenuExtern = Melmedex.UI.Toolkit.QTC.ContextMenu;

namespace Melmedex.UI.Toolkit.QT
{
    public class ContextMenu : Menu, IContextMenu, ITag
    {
        public ContextMenu()
        {
        }

        public void Show()
        {
            CheckDisposed();
            // The overload without arguments pops up at the current cursor position, taken from
            // GlobalAPI.
            Point pos = GlobalAPI.GetCursorPos();
            ContextMenuExtern.melviren_qt_Menu_popUp(_pMenu, pos.X, pos.Y);
        }

        public void Show(Point point)
        {
            CheckDisposed();
            ContextMenuExtern.melviren_qt_Menu_popUp(_pMenu, point.X, point.Y);
        }
        public void Show(int x, int y)
        {
            CheckDisposed();
            ContextMenuExtern.melviren_qt_Menu_popUp(_pMenu, x, y);
        }

        public void SetCallbackObject(IContextMenuCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }

        internal IntPtr InternalObject
        {
            get
            {
                // Unlike the Show methods, this getter makes no disposal check.
                return _pMenu;
            }
        }

        private IContextMenuCallback _callbackObj;
    }

}
