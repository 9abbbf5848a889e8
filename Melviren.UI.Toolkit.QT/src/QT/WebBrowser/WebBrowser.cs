/*
 * Wraps a native web browser control behind handle `_pWebBrowser` and forwards navigation,
 * history, HTML, zoom, search and page-action calls to native functions. Each public member first
 * calls CheckDisposed, then passes the handle; strings returned from native code are copied into
 * managed strings and then freed with String.CleanUpNativeData. AttachDelegates registers managed
 * handlers for native events, which reach the `IWebBrowserCallback` set through SetCallbackObject
 * only while one is set. Dispose either deletes the native browser or, when it was adopted through
 * the two-pointer constructor, detaches every callback so that native code no longer calls this
 * wrapper.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using qtctypes = Melmedex.UI.Toolkit.QTC.WebBrowser;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.QT.Drawing;
using Melmedex.UI.Toolkit.WebBrowser;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using String = Melmedex.UI.Toolkit.QT.CustomMarshalers.String;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
	public class WebBrowser : Control, IWebBrowser, ITag
	{
		/// <summary>
		/// Native browser handle used by every call. MarkDisposed sets it to zero.
		/// </summary>
		IntPtr _pWebBrowser;
		/// <summary>
		/// Cached wrapper for the native page. The WebPage getter replaces it when the native page
		/// pointer changes.
		/// </summary>
		WebPage _webPage;
		/// <summary>
		/// True only when the second constructor adopted existing native objects. Dispose uses it
		/// to choose between deleting the browser and only detaching from it.
		/// </summary>
		bool _createdViaActiveX = false;

		/// <summary>
		/// Built lazily by GetDataObjectCollection and then reused.
		/// </summary>
		DataObject.DataObjectCollection _dataObjects;
		WebSocket.WebSocketCollection _webSockets;

		/// <summary>
		/// Receiver for event notifications. While it is null, every native event handler does
		/// nothing and leaves its ref arguments unchanged.
		/// </summary>
		IWebBrowserCallback _callbackObj;

		#region DELEGATES

		/// <summary>
		/// These delegates are kept in fields so that they stay referenced while native code holds
		/// them as callbacks and the garbage collector does not reclaim them.
		/// </summary>
		qtctypes.melviren_qt_WebBrowser_progressChangedEvent _progressChangedEventDel;
		qtctypes.melviren_qt_WebBrowser_loadFinishedEvent _loadFinishedEventDel;
		qtctypes.melviren_qt_WebBrowser_loadStartedEvent _loadStartedEventDel;
		qtctypes.melviren_qt_WebBrowser_linkClickedEvent _linkClickedEventDel;
		qtctypes.melviren_qt_WebBrowser_createWindowEvent _createWindowEventDel;
		qtctypes.melviren_qt_WebBrowser_contextMenuEvent _contextMenuEventDel;

		#endregion

		#region CONSTRUCTORS

		public WebBrowser()
		{
			// Creates the native browser, which also returns the control pointer through the out
			// parameter. The deletion delegate is handed over at construction.
			_pWebBrowser = qtctypes.new_melviren_qt_WebBrowser(out _pMelvirenCtrl, _deletedDel);
			AttachDelegates();
			InitializeControl();
		}

		/// <summary>
		/// Adopts a native browser and control that already exist. Only the deletion delegate is
		/// set on them, and InitializeDisposableObject runs instead of InitializeControl.
		/// </summary>
		public WebBrowser(IntPtr pWebBrowser, IntPtr pMelvirenCtrl)
		{
			_pWebBrowser = pWebBrowser;
			_pMelvirenCtrl = pMelvirenCtrl;
			_createdViaActiveX = true;
			qtctypes.melviren_qt_WebBrowser_setDeletedDel(_pWebBrowser, _deletedDel);
			AttachDelegates();
			InitializeDisposableObject();
		}

		#endregion

		#region PUBLIC PROPERTIES

		public override Utilities.Color BackColor
		{
			get
			{
				CheckDisposed();
				int alpha, red, green, blue;
				// Native code returns the channels as ints in ARGB order. The Color constructor
				// takes them as red, green, blue, alpha, so each channel is cast to a byte and
				// reordered.
				qtctypes.melviren_qt_WebBrowser_getBackColor(_pWebBrowser, out alpha, out red, out green, out blue);
				return new Utilities.Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
			}
			set
			{
				CheckDisposed();
				qtctypes.melviren_qt_WebBrowser_setBackColor(_pWebBrowser, value.Alpha, value.Red, value.Green, value.Blue);
			}
		}

		public bool CanGoBack
		{
			get
			{
				CheckDisposed();
				bool retval;
				qtctypes.melviren_qt_WebBrowser_canGoBack(_pWebBrowser, out retval);
				return retval;
			}
		}

		public bool CanGoForward
		{
			get
			{
				CheckDisposed();
				bool retval;
				qtctypes.melviren_qt_WebBrowser_canGoForward(_pWebBrowser, out retval);
				return retval;
			}
		}

		public bool PreventNavigation
		{
			get
			{
				CheckDisposed();
				bool retval;
				qtctypes.melviren_qt_WebBrowser_getPreventNavigation(_pWebBrowser, out retval);
				return retval;
			}
			set
			{
				CheckDisposed();
				qtctypes.melviren_qt_WebBrowser_setPreventNavigation(_pWebBrowser, value);
			}
		}

		public IWebPage WebPage
		{
			get
			{
				CheckDisposed();
				IntPtr pQWebPage = qtctypes.melviren_qt_WebBrowser_getQWebPage(_pWebBrowser);

				// A new wrapper is built only on first use or when the native page pointer differs
				// from the cached one. A zero pointer yields null.
				if (_webPage == null || _webPage.pQWebPage != pQWebPage)
				{
					_webPage = (pQWebPage == IntPtr.Zero) ? null : Melmedex.UI.Toolkit.QT.WebBrowser.WebPage.FromQWebPagePtr(pQWebPage);
				}

				return _webPage;
			}
		}

		public Uri Url
		{
			get 
			{
				CheckDisposed();
				IntPtr dataPtr = qtctypes.melviren_qt_WebBrowser_getUrl(_pWebBrowser);
				string str = String.MarshalNativeToManaged(dataPtr) as string;
				String.CleanUpNativeData(dataPtr);

				if (!tryGetWellFormedUrl(ref str))
				{
					Uri uri;
					if (Uri.TryCreate(str, UriKind.Absolute, out uri))
					{
						return uri;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return new Uri(str);
				}
			}
			set
			{
				// Compares against the current Url, which is read from native code, so assigning
				// the address already shown does not start a navigation.
				if (!object.Equals(Url, value))
				{
					CheckDisposed();
					qtctypes.melviren_qt_WebBrowser_navigate(_pWebBrowser, value.ToString());
				}
			}
		}

		public IWebFrame MainFrame
		{
			get
			{
				// Returns null when the native page pointer is zero.
				if (WebPage != null)
				{
					return WebPage.MainFrame;
				}

				return null;
			}
		}

		public string Html
		{
			get
			{
				CheckDisposed();
				IntPtr dataPtr = qtctypes.melviren_qt_WebBrowser_getHtml(_pWebBrowser);
				object obj = String.MarshalNativeToManaged(dataPtr);
				String.CleanUpNativeData(dataPtr);
				return (string)obj;
			}
			set
			{
				CheckDisposed();
				qtctypes.melviren_qt_WebBrowser_setHtml(_pWebBrowser, value);
			}
		}

		public bool UseMelvirenEventTracker
		{
			get
			{
				CheckDisposed();
				bool webBrowserUseMelvirenEventTracker;
				qtctypes.melviren_qt_WebBrowser_getUseMelvirenEventTracker(_pWebBrowser, out webBrowserUseMelvirenEventTracker);
				return webBrowserUseMelvirenEventTracker;
			}
			set
			{
				CheckDisposed();
				qtctypes.melviren_qt_WebBrowser_setUseMelvirenEventTracker(_pWebBrowser, value);
			}
		}
		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// The collection is created on first call, bound to this browser, and the same instance is
		/// returned afterward.
		/// </summary>
		public IDataObjectCollection GetDataObjectCollection()
		{
			if (_dataObjects == null)
			{
				_dataObjects = new DataObject.DataObjectCollection(this);
			}

			return _dataObjects;
		}

		public IWebSocketCollection GetWebSocketCollection()
		{
			if (_webSockets == null)
			{
				_webSockets = new WebSocket.WebSocketCollection(this);
			}

			return _webSockets;
		}

		public void GoBack()
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_goBack(_pWebBrowser);
		}

		public void GoForward()
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_goForward(_pWebBrowser);
		}

		public void GoHome()
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_goHome(_pWebBrowser);
		}

		public void ClearHistory()
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_clearHistory(_pWebBrowser);
		}

		public void Navigate(Uri url, string targetFrameName)
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_navigateToFrame(_pWebBrowser, url.ToString(), targetFrameName);
		}

		public void Navigate(string url, string targetFrameName)
		{
			// The boolean result is ignored. When no well-formed absolute form exists, the string
			// is restored to the caller's text and is sent unchanged.
			tryGetWellFormedUrl(ref url);
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_navigateToFrame(_pWebBrowser, url, targetFrameName);
		}
		
		public void Navigate(string url)
		{
			tryGetWellFormedUrl(ref url);
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_navigate(_pWebBrowser, url);
		}

		public void Navigate(Uri url)
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_navigate(_pWebBrowser, url.ToString());
		}

		public void Print()
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_print(_pWebBrowser);
		}
		public void Reload()
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_reload(_pWebBrowser);
		}
		public void Stop()
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_stop(_pWebBrowser);
		}

		public bool FindText(string subString, WebPageFindFlags options)
		{
			CheckDisposed();
			bool webBrowserFindText;
			// The flags enum is passed to native code as its integer value.
			qtctypes.melviren_qt_WebBrowser_findText(_pWebBrowser, subString, (int)options, out webBrowserFindText);
			return webBrowserFindText;
		}

		/// <summary>
		/// This sets a zoom factor on the entire web page contents.
		/// </summary>
		public float ZoomFactor
		{
			get
			{
				CheckDisposed();
				float zoomFactor;
				qtctypes.melviren_qt_WebBrowser_getZoomFactor(_pWebBrowser, out zoomFactor);
				return zoomFactor;
			}
			set
			{
				CheckDisposed();
				qtctypes.melviren_qt_WebBrowser_setZoomFactor(_pWebBrowser, value);
			}
		}

		public void GenerateMenuItem(WebAction action, out string text, out IImage image, out bool visible, out bool enabled)
		{
			CheckDisposed();
			IntPtr pImage;
			IntPtr textPtr;
			// Native code returns the label as a string pointer, which is freed after it is
			// copied. A zero image pointer yields a null image, and any other value is wrapped in
			// a new Image.
			qtctypes.melviren_qt_WebBrowser_generateMenuItem(_pWebBrowser, action, out textPtr, out pImage, out visible, out enabled);
			text = String.MarshalNativeToManaged(textPtr) as string;
			String.CleanUpNativeData(textPtr);

			if (pImage != IntPtr.Zero)
			{
				image = new Image(pImage);
			}
			else
			{
				image = null;
			}
		}

		public void TriggerPageAction(WebAction action)
		{
			CheckDisposed();
			qtctypes.melviren_qt_WebBrowser_triggerPageAction(_pWebBrowser, action);
		}

		public void SetCallbackObject(IWebBrowserCallback obj)
		{
			_callbackObj = obj;
		}

		#endregion

		#region COMPONENT INTERFACE PROPERTIES

		//property InternalQtControl is already defined in the base.

		internal override IntPtr InternalQtControl
		{
			get
			{
				CheckDisposed();
				return _pWebBrowser;
			}
		}

		#endregion

		#region PROTECTED OVERRIDDEN METHODS

		protected override IntPtr InternalQtDisposableObject
		{
			get { return _pWebBrowser; }
		}

		protected override Melmedex.UI.Toolkit.Interfaces.IControlCallback ControlCallbackObj { get { return _callbackObj; } }

		#endregion

		/*
			IGNORE BELOW THIS LINE
				PUBLIC API USES THE ABOVE METHODS
				INTERNALS BELOW ARE USED TO PROCESS EVENTS AND MANAGE BINDING
		*/
		#region INTERNALS
		protected override void MarkDisposed()
		{
			_pWebBrowser = IntPtr.Zero;
		}

		/// <summary>
		/// When called explicitly, the references to the callback and the cached page are dropped
		/// before the native cleanup. The base Dispose runs last, after the native object has been
		/// deleted or detached.
		/// </summary>
		protected override void Dispose(bool explicitCall)
		{
			if (IsDisposed)
				return;

			if (explicitCall)
			{
				_callbackObj = null;
				_webPage = null;
			}

			// Only a native object this wrapper created is deleted. An adopted one has its
			// deletion delegate and event callbacks removed, so it no longer calls back into this disposed wrapper.
			if (!_createdViaActiveX)
			{
				qtctypes.delete_melviren_qt_WebBrowser(_pWebBrowser);
			}
			else
			{
				qtctypes.melviren_qt_WebBrowser_setDeletedDel(_pWebBrowser, null);
				qtctypes.melviren_qt_WebBrowser_setProgressChangedCallback(_pWebBrowser, null);
				qtctypes.melviren_qt_WebBrowser_setLoadFinishedCallback(_pWebBrowser, null);
				qtctypes.melviren_qt_WebBrowser_setLoadStartedCallback(_pWebBrowser, null);
				qtctypes.melviren_qt_WebBrowser_setLinkClickedCallback(_pWebBrowser, null);
				qtctypes.melviren_qt_WebBrowser_setCreateWindowCallback(_pWebBrowser, null);
				qtctypes.melviren_qt_WebBrowser_setContextMenuCallback(_pWebBrowser, null);
			}

			base.Dispose(explicitCall);
		}

		/// <summary>
		/// Each handler delegate is stored in its field before it is passed to native code. Both
		/// constructors call this method right after the native pointer is known.
		/// </summary>
		void AttachDelegates()
		{
			_progressChangedEventDel = OnProgressChanged;
			qtctypes.melviren_qt_WebBrowser_setProgressChangedCallback(_pWebBrowser, _progressChangedEventDel);
			_loadFinishedEventDel = OnLoadFinished;
			qtctypes.melviren_qt_WebBrowser_setLoadFinishedCallback(_pWebBrowser, _loadFinishedEventDel);
			_loadStartedEventDel = OnLoadStarted;
			qtctypes.melviren_qt_WebBrowser_setLoadStartedCallback(_pWebBrowser, _loadStartedEventDel);
			_linkClickedEventDel = OnLinkClicked;
			qtctypes.melviren_qt_WebBrowser_setLinkClickedCallback(_pWebBrowser, _linkClickedEventDel);
			_createWindowEventDel = OnCreateWindow;
			qtctypes.melviren_qt_WebBrowser_setCreateWindowCallback(_pWebBrowser, _createWindowEventDel);
			_contextMenuEventDel = OnContextMenu;
			qtctypes.melviren_qt_WebBrowser_setContextMenuCallback(_pWebBrowser, _contextMenuEventDel);
		}

		protected virtual void OnProgressChanged(int value)
		{
			if (_callbackObj != null)
				_callbackObj.OnProgressChanged(new WebBrowserProgressChangedEventArgs(value));
		}

		protected virtual void OnLoadFinished()
		{
			if (_callbackObj != null)
				_callbackObj.OnLoadFinished(new System.EventArgs());
		}

		protected virtual void OnLoadStarted()
		{
			if (_callbackObj != null)
				_callbackObj.OnLoadStarted(new System.EventArgs());
		}

		/// <summary>
		/// The callback can set Handled on the arguments, and that value is copied back into the
		/// native flag.
		/// </summary>
		protected virtual void OnLinkClicked(string url, ref bool handled)
		{
			if (_callbackObj != null)
			{
				WebBrowserLinkClickedEventArgs args = new WebBrowserLinkClickedEventArgs(url);
				_callbackObj.OnLinkClicked(args);
				handled = args.Handled;
			}
		}

		//the _browser pointer needs to be returned
		protected virtual void OnCreateWindow(ref IntPtr browser, int type)
		{
			if (_callbackObj != null)
			{
				Interfaces.WebBrowser.WebBrowserCreateWindowEventArgs args = new Interfaces.WebBrowser.WebBrowserCreateWindowEventArgs(null, (WebWindowType)type);
				_callbackObj.OnCreateWindow(args);
				browser = (args.Browser == null) ? IntPtr.Zero : ((WebBrowser)args.Browser).InternalQtControl;
			}
		}

		protected virtual void OnContextMenu(ContextMenuEventReason reason, Melmedex.UI.Toolkit.Drawing.Point globalPt, Melmedex.UI.Toolkit.Drawing.Point clientPt, Keys modifierKeys, ref bool cancel)
		{
			if (_callbackObj != null)
			{
				// When the parent is a GraphicsControl, the global point is recomputed from the
				// client point through the parent, replacing the value from native code.
				if (Parent is GraphicsControl)
				{
					globalPt = Parent.PointToGlobal(clientPt);
				}
				var args = new Melmedex.UI.Toolkit.WebBrowser.ContextMenuEventArgs(reason, globalPt, clientPt, KeyFunctions.ConvertQtKeysToMelvirenKeys(modifierKeys));
				_callbackObj.OnContextMenu(args);
				// A Cancel set by the callback is written back through the ref flag.
				cancel = args.Cancel;
			}
		}
		// helper functions
		bool tryGetWellFormedUrl(ref string str)
		{
			string originalString = str;
			str = Uri.IsWellFormedUriString(str, UriKind.RelativeOrAbsolute) ? str : Uri.EscapeUriString(str);
			if (!Uri.IsWellFormedUriString(str, UriKind.Absolute))
			{
				str = "http://" + str;
				if (!Uri.IsWellFormedUriString(str, UriKind.Absolute))
				{
					str = originalString;
					return false;
				}
			}
			return true;
		}

		#endregion
	}
}
