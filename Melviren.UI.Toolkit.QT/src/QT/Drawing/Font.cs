/*
 * Wraps a native font object behind IFont. Both constructors create the native font through the
 * native layer, passing _deletedDel, then call InitializeDisposableObject. Each property runs
 * CheckDisposed and reads one attribute through an out parameter or a returned pointer. The family
 * name arrives as a native string that is converted with the String marshaler and then released.
 * Dispose deletes the native font once, and MarkDisposed clears the stored pointer.
 */
using System;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
    public class Font : DisposableObject, IFont
    {
        IntPtr _pFont;
        /// <summary>
        /// This value is managed-only and has no native counterpart. It skips CheckDisposed, so it
        /// stays readable after disposal.
        /// </summary>
        object _tag = null;

        public Font(string familyName, float pointSize, FontStyle fontStyle)
        {
            _pFont = Melmedex.UI.Toolkit.QTC.Drawing.Font.new_melviren_qt_Font(_deletedDel, familyName, pointSize, fontStyle);
            InitializeDisposableObject();
        }

        ~Font()
        {
            Dispose(false);
        }

        /// <summary>
        /// Wraps an existing native QFont pointer, and deleteQFont is passed on unchanged to the
        /// native constructor.
        /// </summary>
        internal Font(IntPtr pQFont, bool deleteQFont)
        {
            _pFont = Melmedex.UI.Toolkit.QTC.Drawing.Font.new_melviren_qt_FontFromQFont(_deletedDel, pQFont, deleteQFont);
            InitializeDisposableObject();
        }

        #region IFont Members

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

        public string FamilyName
        {
            get 
            { 
                CheckDisposed();
                IntPtr pStr = Melmedex.UI.Toolkit.QTC.Drawing.Font.melviren_qt_Font_getFamilyName(_pFont);
                // The native string is converted before it is released. Reversing these two calls
                // would read a string that had already been passed to the delete export.
                string family = Melmedex.UI.Toolkit.QT.CustomMarshalers.String.MarshalNativeToManaged(pStr) as string;
                Melmedex.UI.Toolkit.QT.CustomMarshalers.String.CleanUpNativeData(pStr);
                return family;
            }
        }

        public float PointSize
        {
            get
            {
                CheckDisposed();
                float size;
                // The native call writes the result into the out parameter instead of returning
                // it.
                Melmedex.UI.Toolkit.QTC.Drawing.Font.melviren_qt_Font_getPointSize(_pFont, out size);
                return size;
            }
        }

        public bool Bold
        {
            get
            {
                CheckDisposed();
                bool bold;
                Melmedex.UI.Toolkit.QTC.Drawing.Font.melviren_qt_Font_getBold(_pFont, out bold);
                return bold;
            }
        }

        public bool Italic
        {
            get
            {
                CheckDisposed();
                bool italic;
                Melmedex.UI.Toolkit.QTC.Drawing.Font.melviren_qt_Font_getItalic(_pFont, out italic);
                return italic;
            }
        }

        public bool Underline
        {
            get 
            {
                CheckDisposed();
                bool underline;
                Melmedex.UI.Toolkit.QTC.Drawing.Font.melviren_qt_Font_getUnderline(_pFont, out underline);
                return underline;
            }
        }

        public bool Strikeout
        {
            get 
            {
                CheckDisposed();
                bool strikeOut;
                Melmedex.UI.Toolkit.QTC.Drawing.Font.melviren_qt_Font_getStrikeout(_pFont, out strikeOut);
                return strikeOut;
            }
        }

        public int Height
        {
            get
            {
                CheckDisposed();
                int height;
                Melmedex.UI.Toolkit.QTC.Drawing.Font.melviren_qt_Font_getHeight(_pFont, out height);
                return height;
            }
        }


        #endregion

        internal IntPtr InternalObject
        {
            get 
            {
                CheckDisposed();
                return _pFont; 
            }
        }


        /// <summary>
        /// Unlike InternalObject, this getter skips CheckDisposed.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pFont; }
        }

        protected override void MarkDisposed()
        {
            // After disposal, InternalQtDisposableObject returns IntPtr.Zero.
            _pFont = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            // The IsDisposed guard makes any later Dispose call return before the native delete
            // can run a second time.
            if (IsDisposed) return;
            Melmedex.UI.Toolkit.QTC.Drawing.Font.delete_melviren_qt_Font(_pFont);
            base.Dispose(explicitCall);
        }
    }
}
