/*
 * Wraps a native status bar. The constructor creates the native object, which also fills the base
 * control handle, then builds the item collection. Items added through that collection are sent to
 * a native add, insert or remove call chosen by the item's exact runtime type name, and their
 * parent is set or cleared to match. The Enabled and Visible setters rerun the native layout after
 * changing the base state. Dispose drops the callback on an explicit call, deletes the native bar,
 * then lets the base class finish.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using StatusBarAPI = Melmedex.UI.Toolkit.QTC.StatusBar;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Represents a <see cref="T:Melmedex.UI.Toolkit.QT.StatusBar">StatusBar</see> control.
    /// </summary>
    public class StatusBar : Control, IStatusBar
    {
        #region ctor/dtor
        /// <summary>
        /// Constructor
        /// </summary>
        public StatusBar()
        {
            // The native constructor returns the status bar pointer and writes the base control
            // pointer through the out parameter.
            this._pStatusBar = StatusBarAPI.new_melviren_qt_StatusBar(out base._pMelvirenCtrl, this._deletedDel);
            // The collection keeps this instance so its native add and remove calls can reach the
            // bar's handle later.
            this._items = new StatusBarItemCollection(this);
            InitializeControl();
        }
        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets a collection of status bar tool items.
        /// </summary>
        public IStatusBarItemCollection Items
        {
            get
            {
                return this._items;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sizing grip in the bottom right-hand corner of the form is visible.
        /// </summary>
        public bool ShowGrip
        {
            get
            {
                bool showGrip;
                // The grip state is read back through an out parameter rather than cached.
                StatusBarAPI.melviren_qt_StatusBar_get_SizeGripEnabled(this._pStatusBar, out showGrip);
                return showGrip;
            }
            set
            {
                StatusBarAPI.melviren_qt_StatusBar_set_SizeGripEnabled(this._pStatusBar, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is enabled and ready to receive input.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }

            set
            {
                base.Enabled = value;
                // The base state changes first, so the relayout sees the new value.
                UpdateStatusBarLayout();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is visible.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }

            set
            {
                base.Visible = value;
                UpdateStatusBarLayout();
            }
        }

        /// <summary>
        /// Set callback object for this control
        /// </summary>
        /// <param name="obj">object that should receive method calls when events are fired.</param>
        public void SetCallbackObject(IStatusBarCallback obj)
        {
            // Throws on a disposed bar before the callback is stored. The stored object is what
            // ControlCallbackObj hands to the base class.
            this.CheckDisposed();
            _callbackObj = obj;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the layout of the status bar. This is needed to emulate WinForms functionality on
        /// Qt, otherwise items show up on top of each other if, e.g., the client checks "Visible" or
        /// "Enabled" property at the wrong time.
        /// </summary>
        internal void UpdateStatusBarLayout()
        {
            CheckDisposed();
            StatusBarAPI.melviren_qt_StatusBar_updateLayout(this._pStatusBar);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Native status bar handle, set to zero by MarkDisposed.
        /// </summary>
        private IntPtr _pStatusBar;

        // We store a collection of objects to prevent the GC from collecting our items.
        StatusBarItemCollection _items;

        /// <summary>
        /// Null until SetCallbackObject is called, and cleared again by an explicit Dispose.
        /// </summary>
        private IStatusBarCallback _callbackObj;

        #endregion

        #region Overrides

        /// <summary>
        /// Accessor for internal qt object
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                // Unlike InternalQtDisposableObject, this accessor refuses to hand out the handle
                // once the control is disposed.
                this.CheckDisposed();
                return _pStatusBar;
            }
        }

        /// <summary>
        /// Accessor for internal qt object
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                // No disposed check, so disposal code can still read the handle.
                return _pStatusBar;
            }
        }

        /// <summary>
        /// Accessor for control callback reference.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        /// <summary>
        /// Mark as disposed
        /// </summary>
        protected override void MarkDisposed()
        {
            // Only the handle is cleared; the callback and items are left as they are.
            _pStatusBar = IntPtr.Zero;
        }

        /// <summary>
        /// Standard IDisposable implementation 
        /// </summary>
        /// <param name="explicitCall">true if explicit Dispose call</param>
        protected override void Dispose(bool explicitCall)
        {
            // A second Dispose on a disposed control skips the native delete.
            if (!this.IsDisposed)
            {
                // On finalizer-driven disposal the callback reference is left in place; only an
                // explicit call clears it.
                if (explicitCall)
                    _callbackObj = null;

                // get rid of unmanaged qtitemcontrol object.
                StatusBarAPI.delete_melviren_qt_StatusBar(_pStatusBar);

                // The base class is disposed only after the native status bar has been deleted.
                base.Dispose(explicitCall);
            }
        }

        #endregion

        #region Private Classes

        /// <summary>
        /// Holds the managed item wrappers and turns each list change into the matching native call
        /// for the item's kind.
        /// </summary>
        private class StatusBarItemCollection : QtToolkitList<IStatusBarItem, StatusBarItem>, IStatusBarItemCollection
        {
            #region Overrides
            public override void Insert(int index, IStatusBarItem item)
            {
                // A negative index or one at or past the end appends. With Count 2, index 2 or -1
                // calls Add, while index 1 inserts before the second item.
                if (index < 0 || index >= this.Count)
                {
                    Add(item);
                }
                else
                {
                    base.Insert(index, item);
                }
            }
            #endregion

            public StatusBarItemCollection(StatusBar owner)
            {
                _statusBar = owner;
            }

            public IStatusBarItem this[int index]
            {
                get
                {
                    // Read-only indexer; replacing an item by index goes through SetItemAt, which
                    // is not supported.
                    return GetItemAt(index);
                }
            }

            private StatusBar _statusBar;
            #region Overrides

            protected override void AddItem(StatusBarItem item)
            {
                // Checked first so no native call is made on a disposed bar.
                _statusBar.CheckDisposed();

                // The match is on the full type name, so a subclass of one of these types does not
                // match and falls to the default case.
                switch (item.GetType().ToString())
                {
                    case "Melmedex.UI.Toolkit.QT.StatusBarLabel":
                        StatusBarAPI.melviren_qt_StatusBar_addLabel(_statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarButton":
                        StatusBarAPI.melviren_qt_StatusBar_addButton(_statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarProgressBar":
                        StatusBarAPI.melviren_qt_StatusBar_addProgress(_statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarUserItem":
                        StatusBarAPI.melviren_qt_StatusBar_addUserItem(_statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarControlHost":
                        StatusBarAPI.melviren_qt_StatusBar_addControlHost(_statusBar.InternalQtControl, item.InternalObject);
                        break;
                    default:
                        // An unknown type throws before the item's parent is set.
                        throw new ArgumentException("Unknown StatusBarItem type.");
                }

                // The parent is set only after the native add succeeded.
                item.InternalSetParent(this._statusBar);
            }
            protected override void InsertItem(int index, StatusBarItem item)
            {
                _statusBar.CheckDisposed();

                // Same type-name dispatch as AddItem, with the index passed on to the native
                // insert.
                switch (item.GetType().ToString())
                {
                    case "Melmedex.UI.Toolkit.QT.StatusBarLabel":
                        StatusBarAPI.melviren_qt_StatusBar_insertLabel(_statusBar.InternalQtControl, index, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarButton":
                        StatusBarAPI.melviren_qt_StatusBar_insertButton(_statusBar.InternalQtControl, index, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarProgressBar":
                        StatusBarAPI.melviren_qt_StatusBar_insertProgress(_statusBar.InternalQtControl, index, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarUserItem":
                        StatusBarAPI.melviren_qt_StatusBar_insertUserItem(_statusBar.InternalQtControl, index, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarControlHost":
                        StatusBarAPI.melviren_qt_StatusBar_insertControlHost(_statusBar.InternalQtControl, index, item.InternalObject);
                        break;
                    default:
                        throw new ArgumentException("Unknown StatusBarItem type.");
                }

                item.InternalSetParent(this._statusBar);
            }

            protected override void RemoveItemAt(int index)
            {
                _statusBar.CheckDisposed();

                // The item is fetched by index first because its type selects the native remove
                // call and its handle identifies it.
                StatusBarItem item = (StatusBarItem)GetItemAt(index);

                switch (item.GetType().ToString())
                {
                    case "Melmedex.UI.Toolkit.QT.StatusBarLabel":
                        StatusBarAPI.melviren_qt_StatusBar_removeLabel(_statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarButton":
                        StatusBarAPI.melviren_qt_StatusBar_removeButton(this._statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarProgressBar":
                        StatusBarAPI.melviren_qt_StatusBar_removeProgress(this._statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarUserItem":
                        StatusBarAPI.melviren_qt_StatusBar_removeUserItem(this._statusBar.InternalQtControl, item.InternalObject);
                        break;
                    case "Melmedex.UI.Toolkit.QT.StatusBarControlHost":
                        StatusBarAPI.melviren_qt_StatusBar_removeControlHost(this._statusBar.InternalQtControl, item.InternalObject);
                        break;

                    default:
                        throw new ArgumentException("Unknown StatusBarItem type.");
                }

                // Clearing the parent detaches the item from this bar once the native widget has
                // been removed.
                item.InternalSetParent(null);
            }

            protected override void SetItemAt(int index, IStatusBarItem item)
            {
                // Replacing an item in place always throws.
                throw new NotSupportedException();
            }
            #endregion
        }

        #endregion
    }
}
