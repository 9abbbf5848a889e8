using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// A control that represents a web browser
    /// </summary>
    public class WebBrowser : Control
    {
        /// <summary>
        /// Set only when running without Qt; it is then the control exposed to the base class,
        /// while _webBrowser wraps the browser it hosts.
        /// </summary>
        private IControl _hostControl;

        /// <summary>
        /// Always assigned by the constructor, so members forward to it without a null check.
        /// </summary>
        private IWebBrowser _webBrowser;
        private DataObjectCollection _dataObjects;
        private WebSocketCollection _webSockets;

        /// <summary>
        /// Occurs when a frame finishes navigating to a resource
        /// </summary>
        public event WebBrowserNavigatedEventDelagate Navigated = null;
    
        /// <summary>
        /// Occurs to indicate a progress change during loading.
        /// </summary>
        public event WebBrowserProgressChangedEventDelegate ProgressChanged = null;
    
        /// <summary>
        /// Occurs when the WebBrowserControl has finished loading 
        /// the document and all corresponding sub-resources.
        /// </summary>
        public event EventDelegate LoadFinished = null;
    
        /// <summary>
        /// Occurs when the WebBrowserControl has started loading
        /// the document and all corresponding sub-resources.
        /// </summary>
        public event EventDelegate LoadStarted = null;
    
        /// <summary>
        /// Occurs when the user clicks on a link.
        /// </summary>
        public event WebBrowserLinkClickedEventDelegate LinkClicked = null;
        
        /// <summary>
        /// Occurs when a page triggers the creation of a new window
        /// </summary>
        public event WebBrowserCreateWindowEventDelegate CreateWindow;
        
        /// <summary>
        /// Occurs when the user right clicks the web browser
        /// </summary>
        public event ContextMenuEventDelegate ContextMenu;

        /// <summary>
        /// An invalid URI
        /// </summary>
        public static readonly Uri InvalidUri = new Uri("invalid:uri");

        /// <summary>
        /// Instansiates a new instance of the WebBrowser class
        /// </summary>
        public WebBrowser()
        {
            InstantiateControl();
        }

        /// <summary>
        /// Without Qt the host control is what the base class works with; with Qt the browser
        /// itself is the control.
        /// </summary>
        internal override IControl InternalControl
        {
            // The host control is preferred when present because in that case _webBrowser is only
            // a wrapper around pointers into the host.
            get { return _hostControl ?? _webBrowser; }
        }

        /// <summary>
        /// Gets or sets the HTML source code
        /// </summary>
        /// <remarks>If there is a much content being set then it is 
        /// recommended to point to a URL for the browser to use instead.</remarks>
        public string Html
        {
            get { return _webBrowser.Html; }
            set { _webBrowser.Html = value; }
        }

        public bool UseMelvirenEventTracker
        {
            get
            {
                return _webBrowser.UseMelvirenEventTracker;
            }
            set
            {
                _webBrowser.UseMelvirenEventTracker = value;
            }
        }

        /// <summary>
        ///  Gets if the browser can go back the history stack
        /// </summary>
        public bool CanGoBack
        {
            get { return _webBrowser.CanGoBack; }
        }
        
        /// <summary>
        /// Gets if the browser can go forward the history stack
        /// </summary>
        public bool CanGoForward
        {
            get { return _webBrowser.CanGoForward; }
        }

        /// <summary>
        /// If true then prevents any navigation from occurring
        /// in the web browser.
        /// </summary>
        /// <remarks>This is default false</remarks>
        public bool PreventNavigation
        {
            get { return _webBrowser.PreventNavigation; }
            set { _webBrowser.PreventNavigation = value; }
        }

        /// <summary>
        /// Gets or sets zoom factor of web browser. 1.0 is normal zoom
        /// </summary>
        public float ZoomFactor
        {
            get { return _webBrowser.ZoomFactor; }
            set { _webBrowser.ZoomFactor = value; }
        }

        /// <summary>
        /// Gets or sets a URL to display
        /// </summary>
        /// <remarks>Setting this value to null has no effect; when no URL is set, InvalidUri is returned.</remarks>
        public Uri Url
        {
            // Callers never see null; a browser that has no URL yet reports InvalidUri instead.
            get 
            {
                Uri retVal = _webBrowser.Url;
                if (retVal == null)
                    retVal = InvalidUri;

                return retVal;
            }
            set 
            {
                // A null URL is ignored rather than passed on, so the current page stays loaded.
                if (value == null)
                    return;

                _webBrowser.Url = value;
            }
        }

        /// <summary>
        /// Gets the web frame for the browser page
        /// </summary>
        public WebFrame MainFrame
        {
            get 
            {
                if (WebPage != null)
                    return (WebPage.MainFrame);
            
                return null;
            }
        }

        /// <summary>
        /// Gets the web page for the browser
        /// </summary>
        public WebPage WebPage
        {
            // A new wrapper is built on each call unless the page carries one in its Tag, so two
            // calls may return different objects for the same page.
            get
            {
                IWebPage iWebPage = _webBrowser.WebPage;
                if (iWebPage == null) return null;

                return iWebPage.Tag as WebPage ?? new WebPage(iWebPage);
            }
        }

        /// <summary>
        /// A collection of Data Objects that can be used for communication between
        /// the browser and other controls having access to the same collection.
        /// </summary>
        public DataObjectCollection DataObjects
        {
            get { return _dataObjects; }
        }

        /// <summary>
        /// A collection of {@link IWebSockets} that can be used for communication between
        /// the browser and other controls having access to the same collection.
        /// </summary>
        public WebSocketCollection WebSockets
        {
            get { return _webSockets; }
        }

        /// <summary>
        /// Releases any resources used by this WebBrowser
        /// </summary>
        public override void Dispose()
        {
            // Only when a host control exists is the browser wrapper created separately from it,
            // so only then is it disposed here; base.Dispose then releases InternalControl.
            if (_hostControl != null)
            {
                _webBrowser.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Go back in the browser stack
        /// </summary>
        public void GoBack()
        {
            _webBrowser.GoBack();
        }
    
        /// <summary>
        /// Go forward in the browser stack
        /// </summary>
        public void GoForward()
        {
            _webBrowser.GoForward();
        }
    
        /// <summary>
        /// Go home in the browser stack
        /// </summary>
        public void GoHome()
        {
            _webBrowser.GoHome();
        }
    
        /// <summary>
        /// Clear the history of navigation
        /// </summary>
        public void ClearHistory()
        {
            _webBrowser.ClearHistory();
        }
    
        /// <summary>
        /// Navigate to the specified URL with the frame specified.
        /// </summary>
        public void Navigate(Uri url, string targetFrameName)
        {
            // Throws a NullReferenceException when url is null, unlike setting Url, which ignores
            // null.
            Navigate(url.ToString(), targetFrameName);
        }

        /// <summary>
        /// Navigate to the specified URL with the specified frame.
        /// </summary>
        public void Navigate(string url, string targetFrameName)
        {
            _webBrowser.Navigate(url, targetFrameName);
        }
    
        /// <summary>
        /// Navigate to the specified URL
        /// </summary>
        public void Navigate(string url)
        {
            _webBrowser.Navigate(url);
        }
    
        /// <summary>
        /// Navigate to the specified URL
        /// </summary>
        public void Navigate(Uri url)
        {
            _webBrowser.Navigate(url);
        }

        /// <summary>
        /// Print the current contents in the web browser.
        /// </summary>
        public void Print()
        {
            _webBrowser.Print();
        }

        /// <summary>
        /// Reload the current contents.
        /// </summary>
        public void Reload()
        {
            _webBrowser.Reload();
        }

        /// <summary>
        /// Stop loading the contents
        /// </summary>
        public void Stop()
        {
            _webBrowser.Stop();
        }

        /// <summary>
        /// Apply a search to the current view.  
        /// </summary>
        /// <param name="subString">The specific string to search for in the view.</param>
        /// <param name="options">Options to perform the specified search operation</param>
        /// <returns>True if the specified string was found.</returns>
        public bool FindText(string subString, WebPageFindFlags options)
        {
            return _webBrowser.FindText(subString, options);
        }

        /// <summary>
        /// Generate a menu item for a web browser action
        /// </summary>
        /// <param name="action">The WebAction</param>
        /// <returns>The MenuItem representing the action</returns>
        public MenuItem GenerateMenuItem(WebAction action)
        {
            string text;
            IImage icon;
            bool isChecked, isEnabled;
            // The icon comes back as an interface image; it has to be converted to a toolkit Image
            // before it can go on a menu item.
            _webBrowser.GenerateMenuItem(action, out text, out icon, out isChecked, out isEnabled);
            Image image = null;
            if (icon != null)
            {
                // Under Qt the icon can be wrapped directly.
                if (Application.IsUsingQt)
                {
                    image = new Image(icon);
                }
                else
                {
                    // Without Qt the icon is copied through a PNG byte stream into a new image,
                    // after which the icon is no longer needed and is disposed here.
                    MemoryStream stream = new MemoryStream();
                    icon.Save(stream, ImageFormat.Png);
                    image = Image.FromStream(stream);
                    stream.Dispose();
                    icon.Dispose();
                }
            }
            // The backend's third flag is the item's visibility (IWebBrowser.GenerateMenuItem), so
            // isChecked goes into the item's visible slot.
            return new WebActionMenuItem(text, image, isChecked, isEnabled, this, action);
        }

        /// <summary>
        /// Trigger a web browser web action
        /// </summary>
        /// <param name="action">The action to trigger</param>
        public void TriggerPageAction(WebAction action)
        {
            _webBrowser.TriggerPageAction(action);
        }

        internal IWebBrowser InternalWebBrowserControl
        {
            get { return _webBrowser; }
        }

        #region Event handling

        /// <summary>
        /// Handles the progress changed and raises 
        /// the ProgressChanged event
        /// </summary>
        protected virtual void OnProgressChanged(
            WebBrowserProgressChangedEventArgs args)
        {
            if (ProgressChanged != null)
                ProgressChanged(this, args);
        }
    
        /// <summary>
        /// Handles the load finished and raised and raises the LoadFinished event 
        /// </summary>
        protected virtual void OnLoadFinished(EventArgs args)
        {
            // Navigated is raised from load finished, after LoadFinished, and carries Url, so it
            // may be InvalidUri when nothing loaded.
            if (LoadFinished != null)
                LoadFinished(this, args);

            if (Navigated != null)
                Navigated(this, new WebBrowserNavigatedEventArgs(Url));
        }

        /// <summary>
        /// Handles the load started and raises the LoadStarted event
        /// </summary>
        protected virtual void OnLoadStarted(EventArgs args)
        {
            if (LoadStarted != null)
                LoadStarted(this, args);
        }

        /// <summary>
        /// Handles a link being clicked and raises the LinkClicked event 
        /// </summary>
        protected virtual void OnLinkClicked(WebBrowserLinkClickedEventArgs args)
        {
            if (LinkClicked != null)
                LinkClicked(this, args);
        }

        /// <summary>
        /// Handles a new window being created and raises the CreateWindow event 
        /// </summary>
        protected void OnCreateWindow(WebBrowserCreateWindowEventArgs args)
        {
            if (CreateWindow != null)
                CreateWindow(this, args);
        }

        /// <summary>
        /// Handles the context menu request and raises the ContextMenu event 
        /// </summary>
        protected void OnContextMenu(ContextMenuEventArgs args)
        {
            if (ContextMenu != null)
                ContextMenu(this, args);
        }
        #endregion

        #region Private
        /// <summary>
        /// The collection wrappers are built last because both need _webBrowser, which each branch
        /// assigns.
        /// </summary>
        private void InstantiateControl()
        {
            if (Application.IsUsingQt)
            {
                InstantiateControl_QT();
            }
            else
            {
                InstantiateControl_SWF();
            }

            _dataObjects = new DataObjectCollection(_webBrowser.GetDataObjectCollection());
            _webSockets = new WebSocketCollection(_webBrowser.GetWebSocketCollection());
        }

        private void InstantiateControl_QT()
        {
            _webBrowser = UIFactory.newWebBrowser();
            // The callback connects native load, link, window and menu notifications to the On*
            // methods of this control.
            _webBrowser.SetCallbackObject(new Melmedex.UI.Toolkit.WebBrowser.WebBrowser.Callback(this));

            InitializeControl();
        }

        /// <summary>
        /// Without Qt the browser is hosted in an ActiveQt control, and both assemblies are loaded
        /// from the folder holding this assembly, so they have to be deployed beside it.
        /// </summary>
        private void InstantiateControl_SWF()
        {
            var assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            const string swfDllName = "Melviren.UI.Toolkit.SWF.dll";
            const string qtDllName = "Melviren.UI.Toolkit.QT.dll";
        
            var activeAssembly = Assembly.LoadFile(Path.Combine(assemblyPath, swfDllName));
            var qtAssembly = Assembly.LoadFile(Path.Combine(assemblyPath, qtDllName));
        
            // Passing true makes a missing type throw TypeLoadException here instead of failing
            // later on a null type.
            var webKitHostType = activeAssembly.GetType("Melmedex.UI.Toolkit.SWF.ActiveQt.QtWebKitHost", true);
        
            // The host is created first because the Qt browser wrapper is built from native
            // pointers that only the host exposes.
            var webKitHost = Activator.CreateInstance(webKitHostType) as IControl;
            _hostControl = webKitHost;
        
            // The host receives its own callback, which covers the control-level events of the
            // base callback.
            webKitHostType.InvokeMember("SetCallbackObject", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                                        null, _hostControl, new object[] { new Melmedex.UI.Toolkit.WebBrowser.WebBrowser.Callback(this) });
        
            var webBrowserPtr = (IntPtr)webKitHostType.InvokeMember("WebBrowserPtr", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                null, webKitHost, null);
            var melvirenCtrlPtr = (IntPtr)webKitHostType.InvokeMember("MelvirenCtrlObjectPtr", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                                                null, webKitHost, null);

            // The constructor takes the two pointers in this order; if the cast fails the result
            // is null and the calls that follow throw.
            var webBrowser = Activator.CreateInstance(qtAssembly.GetType("Melmedex.UI.Toolkit.QT.WebBrowser.WebBrowser", true),
                                                        new object[] { webBrowserPtr, melvirenCtrlPtr }) as IWebBrowser;
            _webBrowser = webBrowser;
            // The Tag points back to this control so wrappers can get from the native browser to
            // its owner, which the CreateWindow Browser getter relies on.
            _webBrowser.Tag = this;
        
            // A second callback goes to the browser wrapper so that page events reach this
            // control.
            _webBrowser.SetCallbackObject(new Melmedex.UI.Toolkit.WebBrowser.WebBrowser.Callback(this));

            InitializeControl();
        }
        #endregion

        #region Classes

        /// <summary>
        /// A type-safe collection of DataObjects.
        /// </summary>
        public class DataObjectCollection : IToolkitList<DataObject>
        {
            private IDataObjectCollection _collection;

            internal DataObjectCollection(IDataObjectCollection collection)
            {
                _collection = collection;
                // The Tag links the native collection back to this wrapper.
                _collection.Tag = this;
            }

            #region IToolkitList

            /// <summary>
            /// Gets the number of items in the collection
            /// </summary>
            public int Count
            {
                get { return _collection.Count; }
            }
            
            /// <summary>
            /// Adds a data object into the collection
            /// </summary>
            /// <param name="dataObj">The data object to add </param>
            public void Add(DataObject dataObj)
            {
                // Throws a NullReferenceException for a null item because InternalObject is read
                // straight off it.
                _collection.Add(dataObj.InternalObject);
            }
            
            /// <summary>
            /// Adds a range of data objects to this collection 
            /// </summary>
            /// <param name="dataObjs">The list of data objects to add</param>
            public void AddRange(IEnumerable<DataObject> dataObjs)
            {
                foreach (var so in dataObjs)
                    Add(so);
            }
            
            /// <summary>
            /// Inserts a data object at the specified index
            /// </summary>
            /// <param name="index">The index to insert the data object at </param>
            /// <param name="dataObj">The data object to insert </param>
            public void Insert(int index, DataObject dataObj)
            {
                _collection.Insert(index, dataObj.InternalObject);
            }
            
            /// <summary>
            /// Removes the specified data object from this collection
            /// </summary>
            /// <param name="dataObj">The data object to remove from this collection </param>
            public void Remove(DataObject dataObj)
            {
                _collection.Remove(dataObj.InternalObject);
            }

            /// <summary>
            /// Removes a data object at the specified index
            /// </summary>
            /// <param name="index">The index in this collection to remove</param>
            public void RemoveAt(int index)
            {
                _collection.RemoveAt(index);
            }
            
            /// <summary>
            /// Clears all the data objects in this collection
            /// </summary>
            public void Clear()
            {
                _collection.Clear();
            }
             
            /// <summary>
            /// Gets the index of the specified data object in this collection
            /// </summary>
            /// <param name="dataObj">The data object to find in the collection</param>
            /// <returns>The index of the object, this is a zero abased index.  
            /// Will return -1 if the object specified is not in this collection </returns>
            public int IndexOf(DataObject dataObj)
            {
                return _collection.IndexOf(dataObj.InternalObject);
            }

            /// <summary>
            /// Gets if the specified data object is in this collection
            /// </summary>
            /// <param name="dataObj">The data object to search for in this collection</param>
            /// <returns>True if the data object is in this collection</returns>
            public bool Contains(DataObject dataObj)
            {
                return _collection.Contains(dataObj.InternalObject);
            }

            /// <summary>
            /// Gets the enumerator to enumerator through the 
            /// collection
            /// </summary>
            /// <returns>The enumerator object</returns>
            public IEnumerator<DataObject> GetEnumerator()
            {
                // Count is read on each pass, so changes made during enumeration are seen and do
                // not throw.
                for (int i = 0; i < Count; i++)
                    yield return this[i];
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Gets or sets a DataObject of the specified index in the collection
            /// </summary>
            public DataObject this[int index]
            {
                get 
                {
                    var iDataObject = _collection[index];
                    // Items are mapped back through Tag, so a native item whose Tag is not a
                    // DataObject comes back as null.
                    return iDataObject != null ? iDataObject.Tag as DataObject : null;
                }
                set { _collection[index] = value.InternalObject; }
            }
            #endregion

            #region ICollection
            
            /// <summary>
            /// Gets if accesss to the object is thread safe
            /// </summary>
            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            /// <summary>
            /// Gets the object used for synchronization
            /// </summary>
            object ICollection.SyncRoot
            {
                get { return _collection.SyncRoot; }
            }

            /// <summary>
            /// Copys the collection to an array at the specified index
            /// </summary>
            void ICollection.CopyTo(Array array, int index)
            {
                // No bounds check is made; Array.SetValue throws once index passes the end of the
                // array.
                for (int i = 0; i < Count; i++)
                {
                    array.SetValue(this[i], index);
                    index++;
                }
            }
            #endregion

            #region IList

            /// <summary>
            /// Adds a data object into the colelction returns the index of the added object
            /// </summary>
            /// <param name="obj">The object to add</param>
            /// <returns>The index of the new data object in the collection</returns>
            int IList.Add(object obj)
            {
                var dataObj = ConvertObjectToDataObject(obj);
                Add(dataObj);

                // The index is looked up after adding, so if the native collection holds
                // duplicates this returns the first match and not necessarily the new item.
                return IndexOf(dataObj);
            }

            /// <summary>
            /// Inserts a data object into the collection
            /// </summary>
            /// <param name="index">The index of where to inset the object</param>
            /// <param name="obj">The object to insert</param>
            void IList.Insert(int index, object obj)
            {
                var dataObj = ConvertObjectToDataObject(obj);
                Insert(index, dataObj);
            }

            /// <summary>
            /// Removes the specified data object from the collection
            /// </summary>
            /// <param name="obj">The object to remove</param>
            void IList.Remove(object obj)
            {
                var dataObj = ConvertObjectToDataObject(obj);
                Remove(dataObj);
            }

            /// <summary>
            /// Gets the index in the collection for the specified object
            /// </summary>
            /// <param name="obj">The object to find the index for</param>
            int IList.IndexOf(object obj)
            {
                var dataObj = ConvertObjectToDataObject(obj);
                return IndexOf(dataObj);
            }

            /// <summary>
            /// Gets if the specified object is within the collection
            /// </summary>
            /// <param name="obj">The object to search for</param>
            /// <returns>True if the object is within the collection</returns>
            bool IList.Contains(object obj)
            {
                var dataObj = ConvertObjectToDataObject(obj);
                return Contains(dataObj);
            }

            /// <summary>
            /// Gets if the list is a fixed size 
            /// </summary>
            bool IList.IsFixedSize
            {
                get { return false; }
            }

            /// <summary>
            /// Gets if the collection is read only
            /// </summary>
            bool IList.IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Gets or sets a data object at the specifid index
            /// </summary>
            object IList.this[int index]
            {
                get
                {
                    return this[index];
                }
                set
                {
                    var dataObj = ConvertObjectToDataObject(value);
                    this[index] = dataObj;
                }
            }
            #endregion

            /// <summary>
            /// Rejects null with ArgumentNullException and any other type with ArgumentException,
            /// following the IList contract for the wrong type.
            /// </summary>
            private static DataObject ConvertObjectToDataObject(object obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                var dataItem = obj as DataObject;

                if (!(obj is DataObject))
                {
                    throw new ArgumentException("Type mismatch. Incorrect DataObject type.");
                }

                return (dataItem);
            }
        }

        /// <summary>
        /// Clicking the item sends its action back to the browser that created it.
        /// </summary>
        private class WebActionMenuItem : MenuItem
        {
            private WebBrowser _browser;
            private WebAction _action;

            public WebActionMenuItem(string text, Image image, bool visible, bool enabled, WebBrowser browser, WebAction action)
                : base(text)
            {
                Image = image;
                Visible = visible;
                Enabled = enabled;
                _browser = browser;
                _action = action;
            }

            protected override void OnClicked(MenuItemClickEventArgs args)
            {
                // Handlers of the base click event run before the page action is triggered.
                base.OnClicked(args);
                _browser.TriggerPageAction(_action);
            }
        }

        /// <summary>
        /// UI toolkit web browser control callback handler
        /// </summary>
        protected class Callback : Control.ControlCallback, IWebBrowserCallback
        {
            /// <summary>
            /// Both parts of a native notification end up here and are handed to the protected On*
            /// methods of the browser.
            /// </summary>
            private WebBrowser _callback = null;

            internal Callback(WebBrowser callback)
                : base(callback)
            {
                _callback = callback;
            }

            /// <summary>
            /// Handles the ProgressChanged callback
            /// </summary>
            public void OnProgressChanged(WebBrowserProgressChangedEventArgs args)
            {
                if (_callback != null)
                    _callback.OnProgressChanged(args);
            }

            /// <summary>
            /// Handles the LoadFinished callback
            /// </summary>
            public void OnLoadFinished(System.EventArgs args)
            {
                if (_callback != null)
                    _callback.OnLoadFinished(args as EventArgs ?? new EventArgs());
            }

            /// <summary>
            /// Handles the LoadStarted callback
            /// </summary>
            public void OnLoadStarted(System.EventArgs args)
            {
                if (_callback != null)
                    _callback.OnLoadStarted(args as EventArgs ?? new EventArgs());
            }

            /// <summary>
            /// Handles the LinkClicked callback
            /// </summary>
            public void OnLinkClicked(WebBrowserLinkClickedEventArgs args)
            {
                if (_callback != null)
                    _callback.OnLinkClicked(args);
            }

            /// <summary>
            /// Handles the CreateWindow callback
            /// </summary>
            public void OnCreateWindow(Interfaces.WebBrowser.WebBrowserCreateWindowEventArgs args)
            {
                // The interface event args are wrapped in the toolkit type before the event is
                // raised to subscribers.
                if (_callback != null)
                    _callback.OnCreateWindow(new WebBrowserCreateWindowEventArgs(args));
            }

            /// <summary>
            /// Handles the ContextMenu callback
            /// </summary>
            public void OnContextMenu(ContextMenuEventArgs args)
            {
                if (_callback != null)
                    _callback.OnContextMenu(args);
            }
        }

        /// <summary>
        /// A type-safe collection of WebSockets.
        /// </summary>
        public class WebSocketCollection : IToolkitList<WebSocket>
        {
            private IWebSocketCollection _collection;

            internal WebSocketCollection(IWebSocketCollection collection)
            {
                _collection = collection;
                _collection.Tag = this;
            }

            #region IToolkitList
            
            /// <summary>
            /// Gets the number of items in the collection
            /// </summary>
            public int Count
            {
                get { return _collection.Count; }
            }
            
            /// <summary>
            /// Adds the specified web socket into the collection
            /// </summary>
            /// <param name="socket">The web socket object to be added</param>
            public void Add(WebSocket socket)
            {
                _collection.Add(socket.InternalObject);
            }
            
            /// <summary>
            /// Adds a range of web sockets into the collection
            /// </summary>
            /// <param name="sockets">The collection of web sockets to add</param>
            public void AddRange(IEnumerable<WebSocket> sockets)
            {
                foreach (var so in sockets)
                    Add(so);
            }
            
            /// <summary>
            /// Inserts a web socket at the specific index
            /// </summary>
            /// <param name="index">The index in the collection to insert the web socket</param>
            /// <param name="socket">The web socket object to insert</param>
            public void Insert(int index, WebSocket socket)
            {
                _collection.Insert(index, socket.InternalObject);
            }

            /// <summary>
            /// Removes the specified web socket from the collection
            /// </summary>
            /// <param name="socket">The web socket object to remove</param>
            public void Remove(WebSocket socket)
            {
                _collection.Remove(socket.InternalObject);
            }
            
            /// <summary>
            /// Removes a web socket at the specified index
            /// </summary>
            /// <param name="index">The index of in the collection of the web socket to remove</param>
            public void RemoveAt(int index)
            {
                _collection.RemoveAt(index);
            }
            
            /// <summary>
            /// Clears the collection of all the web sockets
            /// </summary>
            public void Clear()
            {
                _collection.Clear();
            }

            /// <summary>
            /// Gets the index of the specified web socket object in this collection
            /// </summary>
            /// <param name="socket">The web socket to find in the collection</param>
            /// <returns>The index of the object, this is a zero abased index.  
            /// Will return -1 if the object specified is not in this collection </returns>
            public int IndexOf(WebSocket socket)
            {
                return _collection.IndexOf(socket.InternalObject);
            }

            /// <summary>
            /// Gets if the specified web socket is in this collection
            /// </summary>
            /// <param name="socket">The web socket to search for in this collection</param>
            /// <returns>True if the web socket is in this collection</returns>
            public bool Contains(WebSocket socket)
            {
                return _collection.Contains(socket.InternalObject);
            }

            /// <summary>
            /// Gets the enumerator to enumerator through the 
            /// collection
            /// </summary>
            /// <returns>The enumerator object</returns>
            public IEnumerator<WebSocket> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                    yield return this[i];
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Gets or sets a web socket at the specified index of the collection
            /// </summary>
            public WebSocket this[int index]
            {
                get
                {
                    var iWebSocket = _collection[index];
                    // A native socket whose Tag is not a WebSocket comes back as null.
                    return iWebSocket != null ? iWebSocket.Tag as WebSocket : null;
                }
                set { _collection[index] = value.InternalObject; }
            }
            #endregion

            #region ICollection
            
            /// <summary>
            /// Gets if accesss to the object is thread safe
            /// </summary>
            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            /// <summary>
            /// Gets the object used for synchronization
            /// </summary>
            object ICollection.SyncRoot
            {
                get { return _collection.SyncRoot; }
            }

            /// <summary>
            /// Copys the collection to an array at the specified index
            /// </summary>
            void ICollection.CopyTo(Array array, int index)
            {
                // Array.SetValue throws once index passes the end of the array, because no bounds
                // check is made first.
                for (int i = 0; i < Count; i++)
                {
                    array.SetValue(this[i], index);
                    index++;
                }
            }
            #endregion

            #region IList
            
            /// <summary>
            /// Adds a web socket into the colelction returns the index of the added object
            /// </summary>
            /// <param name="obj">The object to add</param>
            /// <returns>The index of the new web socket in the collection</returns>
            int IList.Add(object obj)
            {
                var socket = ConvertObjectToWebSocket(obj);
                Add(socket);

                // With duplicate entries this gives the first match, not necessarily the socket
                // that was just added.
                return IndexOf(socket);
            }

            /// <summary>
            /// Inserts a web socket into the collection
            /// </summary>
            /// <param name="index">The index of where to inset the object</param>
            /// <param name="obj">The object to insert</param>
            void IList.Insert(int index, object obj)
            {
                var socket = ConvertObjectToWebSocket(obj);
                Insert(index, socket);
            }

            /// <summary>
            /// Removes the specified web socket from the collection
            /// </summary>
            /// <param name="obj">The object to remove</param>
            void IList.Remove(object obj)
            {
                var socket = ConvertObjectToWebSocket(obj);
                Remove(socket);
            }

            /// <summary>
            /// Gets the index in the collection for the specified object
            /// </summary>
            /// <param name="obj">The object to find the index for</param>
            int IList.IndexOf(object obj)
            {
                var socket = ConvertObjectToWebSocket(obj);
                return IndexOf(socket);
            }

            /// <summary>
            /// Gets if the specified object is within the collection
            /// </summary>
            /// <param name="obj">The object to search for</param>
            /// <returns>True if the object is within the collection</returns>
            bool IList.Contains(object obj)
            {
                var socket = ConvertObjectToWebSocket(obj);
                return Contains(socket);
            }

            /// <summary>
            /// Gets if the list is a fixed size 
            /// </summary>
            bool IList.IsFixedSize
            {
                get { return false; }
            }

            /// <summary>
            /// Gets if the collection is read only
            /// </summary>
            bool IList.IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Gets or sets a web socket at the specifid index
            /// </summary>
            object IList.this[int index]
            {
                get
                {
                    return this[index];
                }
                set
                {
                    var socket = ConvertObjectToWebSocket(value);
                    this[index] = socket;
                }
            }
            #endregion

            private static WebSocket ConvertObjectToWebSocket(object obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                var value = obj as WebSocket;

                if (!(obj is WebSocket))
                {
                    throw new ArgumentException("Type mismatch. Incorrect WebSocket type.");
                }
                
                return (value);
            }
        }
        #endregion
    }
}
