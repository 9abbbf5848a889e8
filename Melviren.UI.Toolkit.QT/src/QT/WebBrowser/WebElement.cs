/*
 * Wraps one native web page element as a disposable object and exposes its text, attributes,
 * geometry, focus and tree navigation. Every navigation or query that yields an element pointer
 * produces a fresh WebElement wrapper, so two reads of the same property return separate wrappers.
 * Each wrapper registers the deletion delegate on its pointer, and a finalizer calls
 * Dispose(false) when it is not disposed explicitly. Strings and arrays returned by native code
 * are copied into managed memory and then freed.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using static Melmedex.UI.Toolkit.QTC.WebElement;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.QT.Drawing;
using String = Melmedex.UI.Toolkit.QT.CustomMarshalers.String;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
	public class WebElement : DisposableObject, IWebElement
	{
		/// <summary>
		/// Native element handle. MarkDisposed sets it to zero.
		/// </summary>
		IntPtr _pWebElement;

		#region CONSTRUCTORS
		/// <summary>
		/// Takes a native element pointer that is already valid, registers the deletion delegate on
		/// it, and then initializes the disposable base.
		/// </summary>
		internal WebElement(IntPtr pMelvirenWebElement)
		{
			_pWebElement = pMelvirenWebElement;
			melviren_qt_WebElement_setDeletedDel(_pWebElement, _deletedDel);
			InitializeDisposableObject();
		}

		~WebElement()
		{
			Dispose(false);
		}
		#endregion
		#region PROPERTIES
		public string Name
		{
			get
			{
				CheckDisposed();
				IntPtr dataPtr = melviren_qt_WebElement_getName(_pWebElement);
				object obj = String.MarshalNativeToManaged(dataPtr);
				String.CleanUpNativeData(dataPtr);
				return (string)obj;
			}
		}

		public string InnerText
		{
			get
			{
				CheckDisposed();
				IntPtr dataPtr = melviren_qt_WebElement_getInnerText(_pWebElement);
				object obj = String.MarshalNativeToManaged(dataPtr);
				String.CleanUpNativeData(dataPtr);
				return (string)obj;
			}
			set
			{
				CheckDisposed();
				melviren_qt_WebElement_setInnerText(_pWebElement, value);
			}
		}

		public Rectangle Bounds
		{
			get 
			{
				CheckDisposed();
				Rectangle rect;
				// Native code fills the Rectangle directly through the out parameter.
				melviren_qt_WebElement_getBounds(_pWebElement, out rect);
				return rect;
			}
		}

		public bool Focused
		{
			get
			{
				CheckDisposed();
				bool focus;
				melviren_qt_WebElement_getFocused(_pWebElement, out focus);
				return focus;
			}
		}

		/// <summary>
		/// Zero from native code yields null. Any other pointer is wrapped anew on each read.
		/// </summary>
		public IWebElement Document
		{
			get
			{
				CheckDisposed();
				IntPtr pElement = melviren_qt_WebElement_document(_pWebElement);
				if (pElement != IntPtr.Zero)
				{
					return new WebElement(pElement);
				}
				return null;
			}
		}

		public IWebFrame WebFrame
		{
			get
			{
				CheckDisposed();
				IntPtr pWebFrame = melviren_qt_WebElement_getQWebFrame(_pWebElement);
				if (pWebFrame != IntPtr.Zero)
				{
					// Frame wrappers are obtained through WebFrame.FromQWebFramePtr rather than
					// constructed here.
					return Melmedex.UI.Toolkit.QT.WebBrowser.WebFrame.FromQWebFramePtr(pWebFrame);
				}
				return null;
			}
		}

		public IWebElement Parent
		{
			get
			{
				CheckDisposed();
				IntPtr pElement = melviren_qt_WebElement_parent(_pWebElement);
				if (pElement != IntPtr.Zero)
				{
					return new WebElement(pElement);
				}
				return null;
			}
		}

		public IWebElement FirstChild
		{
			get
			{
				CheckDisposed();
				IntPtr pElement = melviren_qt_WebElement_firstChild(_pWebElement);
				if (pElement != IntPtr.Zero)
				{
					return new WebElement(pElement);
				}
				return null;
			}
		}

		public IWebElement LastChild
		{
			get
			{
				CheckDisposed();
				IntPtr pElement = melviren_qt_WebElement_lastChild(_pWebElement);
				if (pElement != IntPtr.Zero)
				{
					return new WebElement(pElement);
				}
				return null;
			}
		}

		public IWebElement NextSibling
		{
			get
			{
				CheckDisposed();
				IntPtr pElement = melviren_qt_WebElement_nextSibling(_pWebElement);
				if (pElement != IntPtr.Zero)
				{
					return new WebElement(pElement);
				}
				return null;
			}
		}

		public IWebElement PreviousSibling
		{
			get
			{
				CheckDisposed();
				IntPtr pElement = melviren_qt_WebElement_previousSibling(_pWebElement);
				if (pElement != IntPtr.Zero)
				{
					return new WebElement(pElement);
				}
				return null;
			}
		}

		#endregion

		#region METHODS

		/// <summary>
		/// A zero pointer from native code becomes an empty array, so callers never get null here.
		/// </summary>
		public string[] GetAttributeNames()
		{
			CheckDisposed();
			IntPtr pStringArray = melviren_qt_WebElement_getAttributeNames(_pWebElement);
			if (pStringArray == IntPtr.Zero)
			{
				return new string[0];
			}
			string[] names = StringArray.MarshalNativeToManaged(pStringArray) as string[];
			StringArray.CleanUpNativeData(pStringArray);
			return names;
		}

		/// <summary>
		/// Returns null when native code returns a zero pointer, as distinct from an empty string.
		/// </summary>
		public string GetAttribute(string name)
		{
			CheckDisposed();
			IntPtr dataPtr = melviren_qt_WebElement_getAttribute(_pWebElement, name);
			if (dataPtr == IntPtr.Zero)
			{
				return null;
			}
			string attribute = String.MarshalNativeToManaged(dataPtr) as string;
			String.CleanUpNativeData(dataPtr);
			return attribute;
		}

		public void SetAttribute(string name, string value)
		{
			CheckDisposed();
			melviren_qt_WebElement_setAttribute(_pWebElement, name, value);
		}
		/// <summary>
		/// Each pointer in the native array gets its own new wrapper, in the same order. The native
		/// array is freed once it has been copied into managed memory.
		/// </summary>
		public IWebElement[] Find(string selectorQuery)
		{
			CheckDisposed();
			var dataPtr = melviren_qt_WebElement_find(_pWebElement, selectorQuery);
			IntPtr[] ptrList = (IntPtr[])(IntPtrArray.MarshalNativeToManaged(dataPtr));
			IntPtrArray.CleanUpNativeData(dataPtr);
			int listLength = ptrList.Length;
			IWebElement[] result = new IWebElement[listLength];
			for (int i = 0; i < listLength; i++)
			{
				result[i] = new WebElement(ptrList[i]);
			}
			return result;
		}

		public IWebElement FindFirst(string selectorQuery)
		{
			CheckDisposed();
			IntPtr pElement = melviren_qt_WebElement_findFirst(_pWebElement, selectorQuery);
			if (pElement != IntPtr.Zero)
			{
				return new WebElement(pElement);
			}
			return null;
		}

		/// <summary>
		/// The text passed as scriptSource is forwarded unchanged to the native side.
		/// </summary>
		public void ExecuteJavaScript(string scriptSource)
		{
			CheckDisposed();
			melviren_qt_WebElement_executeJavaScript(_pWebElement, scriptSource);
		}

		public string InnerXml
		{
			get 
			{
				CheckDisposed();
				var dataPtr = melviren_qt_WebElement_getInnerXml(_pWebElement);
				object obj = String.MarshalNativeToManaged(dataPtr);
				String.CleanUpNativeData(dataPtr);
				return (string)obj;
			}
		}

		public void Focus()
		{
			CheckDisposed();
			melviren_qt_WebElement_focus(_pWebElement);
		}

		/// <summary>
		/// The graphics object is cast to the toolkit's Graphics so that its internal native object
		/// can be passed to native code together with the clip rectangle.
		/// </summary>
		public void Render(IGraphics graphics, Rectangle clip)
		{
			CheckDisposed();
			Graphics graphicsImpl = graphics as Graphics;
			melviren_qt_WebElement_render(_pWebElement, graphicsImpl.InternalObject, clip);
		}
		#endregion

		#region COMPONENT INTERFACE
		// Properties
		protected override IntPtr InternalQtDisposableObject {get {return _pWebElement;}}
		// Methods
		protected override void Dispose(bool explicitCall)
		{
			// Repeated calls return early, so the base disposal runs at most once.
			if (IsDisposed)
				return;
			base.Dispose(explicitCall);
		}

		protected override void MarkDisposed()
		{
			_pWebElement = IntPtr.Zero;
		}
		#endregion
		
	}
}
