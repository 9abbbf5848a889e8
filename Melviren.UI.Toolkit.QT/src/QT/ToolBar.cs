/*
 * Wraps a native Qt toolbar and keeps a managed list of its items in step with the native one.
 * Adding, inserting or removing through Items first updates the native toolbar by dispatching on
 * the item's concrete type, then sets or clears the item's Parent, which is how items later reach
 * back to SetItemVisibility. Visibility is addressed by position, so an item's managed index must
 * match its native index; both sides receive the same index on every insert and removal. Disposal
 * deletes the native toolbar and, on an explicit call, drops the callback object.
 */
using System;
using System.Collections;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public class ToolBar : Control, IToolBar
    {
        internal ToolBar()
        {
            // The native call also fills the base control pointer through its out parameter and
            // receives the shared deletion delegate; the item collection is created before
            // InitializeControl runs.
            _pToolBar = QTC.ToolBar.new_melviren_qt_ToolBar(out _pMelvirenCtrl, _deletedDel);
            _items = new ToolBarItemCollection(this);
            InitializeControl();
        }

        #region Private Data

        /// <summary>
        /// Item list whose add, insert and remove hooks mirror each change onto the native toolbar;
        /// replacing an item in place is not supported.
        /// </summary>
        private class ToolBarItemCollection : QtToolkitList<IToolBarItem, ToolBarItem>, IToolBarItemCollection
        {
            ToolBar _toolBar;
            public ToolBarItemCollection(ToolBar owner)
            {
                _toolBar = owner;
            }

            /// <summary>
            /// Out-of-range positions append rather than throw: with three items, index 3 or -1
            /// goes to Add and lands last, while index 1 goes through the base insert.
            /// </summary>
            public override void Insert(int index, IToolBarItem item)
            {
                if (index < 0 || index >= Count)
                {
                    this.Add(item);
                }
                else
                    base.Insert(index, item);
            }

            public IToolBarItem this[int index]
            {
                get
                {
                    return GetItemAt(index);
                }
            }

            protected override void AddItem(ToolBarItem item)
            {
                _toolBar.CheckDisposed();
                // Matching uses the exact runtime type name, so a class derived from one of these
                // item types reaches the default branch and throws ArgumentException.
                switch (item.GetType().ToString())
                {
                    case "Melmedex.UI.Toolkit.QT.ToolBarButton":
                        QTC.ToolBar.melviren_qt_ToolBar_addButton(_toolBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.ToolBarComboBox":
                        QTC.ToolBar.melviren_qt_ToolBar_addComboBox(_toolBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.ToolBarDropDownButton":
                        QTC.ToolBar.melviren_qt_ToolBar_addDropDownButton(_toolBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.ToolBarSeparator":
                        QTC.ToolBar.melviren_qt_ToolBar_addSeparator(_toolBar.InternalQtControl, item.InternalObject);
                        break;
                    // A hosted control is added by its own control object rather than through the
                    // item's InternalObject.
                    case "Melmedex.UI.Toolkit.QT.ToolBarControlHost":
                        {
                            var cHost = item as ToolBarControlHost;
                            QTC.ToolBar.melviren_qt_ToolBar_addControl(_toolBar.InternalQtControl, cHost.HostedControl.InternalMelvirenQtControlObject);
                        }
                        break;
                    default:
                        throw new ArgumentException("Unknown ToolBarItem type.");
                }

                // Parent is set only after the native add returns; an unknown type throws before
                // this line, leaving Parent unchanged.
                item.Parent = _toolBar;
            }

            protected override void InsertItem(int index, ToolBarItem item)
            {
                _toolBar.CheckDisposed();
                // Only four item types are accepted here; a ToolBarControlHost, which AddItem does
                // accept, reaches the default branch and throws ArgumentException.
                switch (item.GetType().ToString())
                {
                    case "Melmedex.UI.Toolkit.QT.ToolBarButton":
                        QTC.ToolBar.melviren_qt_ToolBar_insertButton(_toolBar.InternalQtControl, index, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.ToolBarComboBox":
                        QTC.ToolBar.melviren_qt_ToolBar_insertComboBox(_toolBar.InternalQtControl, index, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.ToolBarDropDownButton":
                        QTC.ToolBar.melviren_qt_ToolBar_insertDropDownButton(_toolBar.InternalQtControl, index, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.ToolBarSeparator":
                        QTC.ToolBar.melviren_qt_ToolBar_insertSeparator(_toolBar.InternalQtControl, index, item.InternalObject);
                        break;
                    default:
                        throw new ArgumentException("Unknown ToolBarItem type.");
                }
                item.Parent = _toolBar;
            }

            protected override void RemoveItemAt(int index)
            {
                // The item's Parent is cleared before the native removal at the same index, so
                // later Visible setters on that item act on the item alone instead of calling back
                // into this toolbar.
                var item = _items[index] as ToolBarItem;
                item.Parent = null;

                _toolBar.CheckDisposed();
                QTC.ToolBar.melviren_qt_ToolBar_removeItemAt(_toolBar.InternalQtControl, index);
            }

            protected override void SetItemAt(int index, IToolBarItem item)
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region IToolBar Members

        public IToolBarItemCollection Items
        {
            get
            {
                return _items;
            }
        }

        public void SetCallbackObject(IToolbarCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }

        #endregion

        #region Internal Methods

        internal override IntPtr InternalQtControl
        {
            // Runs CheckDisposed first, unlike InternalQtDisposableObject, which returns the
            // pointer as it stands, zero after MarkDisposed.
            get
            {
                CheckDisposed();
                return _pToolBar;
            }
        }
        
        /// <summary>
        /// Looks the item up by its position in Items and forwards that index; an item not in the
        /// list is ignored. For items A, B, C, hiding C sends index 2, which is right only while
        /// the native toolbar holds the items in the same order.
        /// </summary>
        internal void SetItemVisibility(ToolBarItem item, bool value)
        {
            int i = ((IList)Items).IndexOf(item);
            if (i < 0)
            {
                return;
            }
            QTC.ToolBar.melviren_qt_ToolBar_setItemVisibility(_pToolBar, i, value);
        }

        #endregion

        #region Disposable Object Members

        /// <summary>
        /// Internally exposed Qt Object for the DisposableObject class.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pToolBar; }
        }

        #endregion

        #region Control Overrides

        /// <summary>
        /// IToolbarCallback converts implicitly to IControlCallback here, so the base control sees
        /// the same object given to SetCallbackObject, or null before it is set or after an
        /// explicit dispose.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        #endregion

        #region Underlying QT Object Management

        /// <summary>
        /// Marks the pointer as disposed only.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pToolBar = IntPtr.Zero;
        }

        /// <summary>
        /// Called by the destructor and <c>IDisposable.Dispose()</c> to clean up underlying Qt object.
        /// </summary>
        /// <param name="explicitCall">True if function is explicitly being called by user.</param>
        protected override void Dispose(bool explicitCall)
        {
            // The guard makes a second call a no-op.
            if (IsDisposed)
                return;

            if(explicitCall)
            {
                _callbackObj = null;
            }

            // The native toolbar is deleted on both the explicit and non-explicit paths, before
            // the base class does its own cleanup.
            QTC.ToolBar.delete_melviren_qt_ToolBar(_pToolBar);
            base.Dispose(explicitCall);
        }

        #endregion

        #region Data

        /// <summary>
        /// Native toolbar pointer; MarkDisposed sets it to zero.
        /// </summary>
        private IntPtr _pToolBar;
        private ToolBarItemCollection _items;
        private IToolbarCallback _callbackObj;

        #endregion
    }
}
