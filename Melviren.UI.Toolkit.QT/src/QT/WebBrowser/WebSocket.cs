using System;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.Base.WebBrowser;
using Melmedex.UI.Toolkit.WebBrowser;
using Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
    /// <summary>
    /// Wraps a QWebSocket.
    /// This is still under development and is only for internal use at this point.
    /// </summary>
    public class WebSocket : DisposableObject, IWebSocket
    {
        #region Class Data

        #region Fields

        /// <summary>
        /// Native socket handle. It is created in the constructor and set to zero by MarkDisposed.
        /// </summary>
        private IntPtr _pWebSocket;
        private object _tag;
        private IWebSocketCallback _callbackObj = null;
        /// <summary>
        /// Kept in a field so the delegate stays reachable while the native socket can still call
        /// it.
        /// </summary>
        private QTC.WebSocket.melviren_qt_WebSocket_messageEvent _messageEventDel;
        #endregion Fields

        #endregion Class Data

        #region Constructor, Finalizer, and Cleaning Up

        /// <summary>
        /// Constructs a QT WebSocket object.
        /// </summary>
        public WebSocket()
        {
            // The native socket is created first, because registering the message callback needs
            // its handle.
            _pWebSocket = QTC.WebSocket.new_melviren_qt_WebSocket(_deletedDel);
            _messageEventDel = OnMessage;
            QTC.WebSocket.melviren_qt_WebSocket_setMessageEventCallback(_pWebSocket, _messageEventDel);
            // Runs only after the handle and the callback are in place.
            InitializeDisposableObject();
        }

        /// <summary>
        /// Destroys a QWebSocket object.
        /// </summary>
        ~WebSocket()
        {
            // Finalizer path, so explicitCall is false.
            Dispose(false);
        }

        #endregion Constructor, Finalizer, and Cleanin Up

        #region IWebSocket Interface

        /// <summary>
        /// Gets and sets the Tag on this object.
        /// This Tag object can be used to store any user specific metadata.
        /// </summary>
        public object Tag
        {
            get
            {
                // No CheckDisposed check here, so Tag still works after disposal.
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Gets and sets the friendly name of the WebSocket.
        /// </summary>
        public String Name
        {
            get
            {
                CheckDisposed();
                IntPtr pName = QTC.WebSocket.melviren_qt_WebSocket_getName(_pWebSocket);
                String ret = CustomMarshalers.String.MarshalNativeToManaged(pName) as String;
                // The native name string is freed only after it has been copied into ret.
                CustomMarshalers.String.CleanUpNativeData(pName);
                return ret;
            }
            set
            {
                CheckDisposed();
                // The name is passed to the native side as is.
                QTC.WebSocket.melviren_qt_WebSocket_setName(_pWebSocket, value);
            }
        }

        /// <summary>
        /// Sends the specified message (in an UI thread safe way) to the specified WebSocket.
        /// </summary>
        /// <param name="message">The message to send to the WebSocket.</param>
        public void Send(String message)
        {
            CheckDisposed();
            QTC.WebSocket.melviren_qt_WebSocket_send(_pWebSocket, message);
        }

        /// <summary>
        /// Sets the callback object for the web socket. 
        /// </summary>
        public void SetCallbackObject(IWebSocketCallback obj)
        {
            // No CheckDisposed check. Passing null makes OnMessage drop incoming messages.
            _callbackObj = obj;
        }

        /// <summary>
        /// Gets the associated internal QWebSocket object if available.
        /// Do not call this method directly.
        /// </summary>
        internal IntPtr InternalObject
        {
            get
            {
                // Throws once disposed, so adding or removing a disposed socket through the
                // collection fails here.
                CheckDisposed();
                return _pWebSocket;
            }
        }
        #endregion IWebSocket Interface

        /// <summary>
        /// Returns the native Qt object associated with this WebSocket object.
        /// Do not call this method directly.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            // The same handle that InternalObject returns, but without the disposed check.
            get { return _pWebSocket; }
        }

        /// <summary>
        /// Mark the WebSocket object as disposed.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pWebSocket = IntPtr.Zero;
        }

        /// <summary>
        /// Disposes of the melviren_qt_WebSocket object.
        /// </summary>
        /// <param name="explicitCall">Used to indicate whether the Dispose method was explicitly called by the user or if its being disposed by the Finalizer.</param>
        protected override void Dispose(bool explicitCall)
        {
            // Guards against deleting the native socket twice.
            if (IsDisposed)
            {
                return;
            }
            
            // Deleted before base.Dispose, while _pWebSocket still holds the handle.
            QTC.WebSocket.delete_melviren_qt_WebSocket(_pWebSocket);
            base.Dispose(explicitCall);
        }

        #region Events
        /// <summary>
        /// Called when message is received.
        /// </summary>
        protected virtual void OnMessage(IntPtr pMessage)
        {
            // The message is copied before any other step. The native block is then freed whether
            // or not a callback object is set.
            String message = CustomMarshalers.String.MarshalNativeToManaged(pMessage) as String;
            CustomMarshalers.String.CleanUpNativeData(pMessage);

            if (_callbackObj != null)
            {
                _callbackObj.OnMessage(new MessageEventArgs(message));
            }
        }
        #endregion Events

        /// <summary>
        /// Represents a collection of web sockets that are connected to WebBrowser.
        /// </summary>
        public class WebSocketCollection : QtToolkitList<IWebSocket, WebSocket>, IWebSocketCollection
        {
            #region Class Data

            #region Fields

            /// <summary>
            /// The socket list is registered on this browser's native control.
            /// </summary>
            private WebBrowser _parent;
            private object _tag;
            #endregion Fields

            #endregion Class Data

            #region  Constructor, Finalizer, and Cleaning Up
            public WebSocketCollection(WebBrowser parent)
            {
                _parent = parent;

            }

            #endregion  Constructor, Finalizer, and Cleaning Up

            #region IToolkitList Interface
            public IWebSocket this[int index]
            {
                get
                {
                    // Reads the managed list only, with no native call.
                    return _items[index];
                }
                set
                {
                    // Unregisters the replaced socket natively, then registers the new one.
                    RemoveItemAt(index);
                    _items[index] = value;
                    AddItem((WebSocket)value);
                }
            }
            #endregion IToolkitList Interface

            #region IWebSocketCollection Interface

            /// <summary>
            /// Returns/sets the Tag object for the WebSocketCollection
            /// </summary>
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

            protected override void AddItem(WebSocket item)
            {
                // Registers the socket's native handle with the parent browser. A disposed socket
                // throws in InternalObject.
                QTC.WebBrowser.melviren_qt_WebBrowser_addWebSocket(_parent.InternalQtControl, item.InternalObject);
            }

            protected override void InsertItem(int index, WebSocket item)
            {
                // The index is not passed to the native side. Inserting registers the socket the
                // same way AddItem does.
                AddItem(item);
            }

            protected override void RemoveItemAt(int index)
            {
                // Reads the item through this[index], so the entry must still be at that index
                // when this runs. The cast fails for an item that is not a WebSocket.
                QTC.WebBrowser.melviren_qt_WebBrowser_removeWebSocket(_parent.InternalQtControl, ((WebSocket)this[index]).InternalObject);
            }

        }
    }
}
