/*
 * Managed wrapper around a native QML data object. The constructor creates the native object and
 * registers a callback, so native invoke requests reach OnInvokeRequested and from there the
 * IDataObjectCallback set through SetCallbackObject. Name is read and written on the native side,
 * Tag stays managed, and Dispose deletes the native object behind an IsDisposed guard. The nested
 * DataObjectCollection mirrors list changes onto a WebBrowser's native control, and
 * PropertyCollection mirrors them onto the parent DataObject's native object.
 */
using System;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QTC.Qml;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
    public class DataObject : DisposableObject, IDataObject
    {
        private IntPtr _pDataObject = IntPtr.Zero;
        private object _tag = null;
        private DataObject.PropertyCollection _propertyCollection;
        private IDataObjectCallback _callbackObj = null;
        /// <summary>
        /// Held in a field so the delegate passed to native code stays referenced for the wrapper's
        /// lifetime and is not garbage-collected while native code can still call it.
        /// </summary>
        private Melmedex.UI.Toolkit.QTC.Qml.DataObject.melviren_qt_QmlDataObject_invokeRequestedEvent _invokeRequestedEventDel;

        public DataObject()
        {
            // _deletedDel is inherited from DisposableObject and handed to the native constructor.
            _pDataObject = Melmedex.UI.Toolkit.QTC.Qml.DataObject.new_melviren_qt_QmlDataObject(_deletedDel);

            _propertyCollection = new DataObject.PropertyCollection(this);

            _invokeRequestedEventDel = new Melmedex.UI.Toolkit.QTC.Qml.DataObject.melviren_qt_QmlDataObject_invokeRequestedEvent(this.OnInvokeRequested);
            Melmedex.UI.Toolkit.QTC.Qml.DataObject.melviren_qt_QmlDataObject_setInvokeRequestedEventCallback(_pDataObject, _invokeRequestedEventDel);

            // Runs last, once _pDataObject is set, because InternalQtDisposableObject hands that
            // pointer to the base class.
            InitializeDisposableObject();
        }

        ~DataObject()
        {
            Dispose(false);
        }

        public object Tag
        {
            get
            {
                return this._tag;
            }

            set
            {
                this._tag = value;
            }
        }

        public string Name
        {
            get
            {
                CheckDisposed();

                IntPtr pString = Melmedex.UI.Toolkit.QTC.Qml.DataObject.melviren_qt_QmlDataObject_getName(_pDataObject);
                // The native string is copied into a managed string and the native buffer is then
                // released, so pString must not be used after CleanUpNativeData.
                string name = Melmedex.UI.Toolkit.QT.CustomMarshalers.String.MarshalNativeToManaged(pString) as string;
                CustomMarshalers.String.CleanUpNativeData(pString);

                return name;
            }

            set
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.QTC.Qml.DataObject.melviren_qt_QmlDataObject_setName(_pDataObject, value);
            }
        }

        public IPropertyCollection Properties
        {
            get
            {
                return _propertyCollection;
            }
        }

        /// <summary>
        /// Null is accepted; OnInvokeRequested then does nothing.
        /// </summary>
        public void SetCallbackObject(IDataObjectCallback obj)
        {
            _callbackObj = obj;
        }

        #region Code specific to managed implementation of DataObject

        internal IntPtr InternalObject
        {
            get
            {
                CheckDisposed();

                return _pDataObject;
            }
        }

        /// <summary>
        /// Looks up the wrapper DisposableObject.FromPtr finds for the pointer; the as cast yields
        /// null when that wrapper is not a DataObject.
        /// </summary>
        internal static new DataObject FromPtr(IntPtr ptr)
        {
            return DisposableObject.FromPtr(ptr) as DataObject;
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pDataObject; }
        }

        protected override void MarkDisposed()
        {
            _pDataObject = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            // Returns early on a repeat call so the native delete below runs only once, for
            // example when Dispose is called a second time.
            if (IsDisposed)
                return;

            // Deletes the native object using the pointer as it stands before base.Dispose runs.
            QTC.Qml.DataObject.delete_melviren_qt_QmlDataObject(_pDataObject);

            base.Dispose(explicitCall);
        }

        protected virtual void OnInvokeRequested(string methodName)
        {
            if (_callbackObj != null)
            {
                // Called from native code through _invokeRequestedEventDel. The event args carry
                // the method name, with null as their second argument.
                _callbackObj.OnInvokeRequested(new DataObjectInvokeEventArgs(methodName, null));
            }
        }

        #endregion Code specific to managed implementation of DataObject

        public class DataObjectCollection : QtToolkitList<Melmedex.UI.Toolkit.Interfaces.WebBrowser.IDataObject, DataObject>, Melmedex.UI.Toolkit.Interfaces.WebBrowser.IDataObjectCollection
        {
            private WebBrowser _parent;
            private object _tag = null;

            public DataObjectCollection(WebBrowser parent)
            {
                _parent = parent;
            }

            public object Tag
            {
                get
                {
                    return this._tag;
                }

                set
                {
                    this._tag = value;
                }
            }

            public Melmedex.UI.Toolkit.Interfaces.WebBrowser.IDataObject this[int index]
            {
                get
                {
                    // Reads and writes go straight to _items. The setter makes no native call, so
                    // replacing an entry does not change what the WebBrowser holds.
                    return this._items[index];
                }

                set
                {
                    this._items[index] = value;
                }
            }

            #region Code specific to managed implementation of DataObject.DataObjectCollection

            protected override void AddItem(DataObject item)
            {
                // Registers the item's native object with the parent WebBrowser's native control;
                // item.InternalObject runs the item's CheckDisposed first.
                QTC.WebBrowser.melviren_qt_WebBrowser_addDataObject(_parent.InternalQtControl, item.InternalObject);
            }

            protected override void InsertItem(int index, DataObject item)
            {
                // The index is not passed on, so insertion makes the same native add as AddItem.
                this.AddItem(item);
            }

            protected override void RemoveItemAt(int index)
            {
                // The item is found through the indexer and cast to DataObject. It must therefore
                // still be in _items at this point and be a DataObject, or the cast throws
                // InvalidCastException.
                QTC.WebBrowser.melviren_qt_WebBrowser_removeDataObject(_parent.InternalQtControl, ((DataObject)this[index]).InternalObject);
            }

            #endregion Code specific to managed implementation of DataObject.DataObjectCollection
        }

        public class PropertyCollection : QtToolkitList<Melmedex.UI.Toolkit.Interfaces.WebBrowser.IProperty, Property>, Melmedex.UI.Toolkit.Interfaces.WebBrowser.IPropertyCollection
        {
            private DataObject _parent;
            private object _tag = null;

            public PropertyCollection(DataObject parent)
            {
                _parent = parent;
            }

            public object Tag
            {
                get
                {
                    return this._tag;
                }

                set
                {
                    this._tag = value;
                }
            }

            public Melmedex.UI.Toolkit.Interfaces.WebBrowser.IProperty this[int index]
            {
                get
                {
                    return this._items[index];
                }

                set
                {
                    this._items[index] = value;
                }
            }

            #region Code specific to managed implementation of PropertyCollection

            protected override void AddItem(Property item)
            {
                // Adds the property's native object to the parent DataObject's native object;
                // _parent.InternalObject runs the parent's CheckDisposed first.
                QTC.Qml.DataObject.melviren_qt_QmlDataObject_addProperty(_parent.InternalObject, item.InternalObject);
            }

            protected override void InsertItem(int index, Property item)
            {
                // Makes the same native call as AddItem, and the index is not passed to the native
                // side.
                QTC.Qml.DataObject.melviren_qt_QmlDataObject_addProperty(_parent.InternalObject, item.InternalObject);
            }

            protected override void RemoveItemAt(int index)
            {
                // As in DataObjectCollection, the entry must still be in _items and be a Property
                // for the cast to succeed.
                QTC.Qml.DataObject.melviren_qt_QmlDataObject_removeProperty(_parent.InternalObject, ((Property)this[index]).InternalObject);
            }

            #endregion Code specific to managed implementation of PropertyCollection
        }
    }
}
