/*
 * Wraps a native cursor handle kept in _pCursor, which one of three interop constructors creates
 * from a cursor shape, an image, or an existing native cursor. Current and Position call static
 * interop functions and never read this instance's handle. The Current getter wraps whatever
 * native cursor is current in a new Cursor. Equality compares handles. Dispose deletes the native
 * cursor and clears both the handle and Tag.
 */
using System;
using Melmedex.UI.Toolkit.QTC;
using DrawingPoint = Melmedex.UI.Toolkit.Drawing.Point;

namespace Melmedex.UI.Toolkit.QT
{
    public class Cursor : Interfaces.ICursor
    {
        /// <summary>
        /// Native handle; stays IntPtr.Zero for the parameterless constructor and after Dispose.
        /// </summary>
        private IntPtr _pCursor;

        private object _tag = null;

        /// <summary>
        /// Constructs the cursor.
        /// </summary>
        /// <param name="cursorShape"></param>
        public Cursor(CursorShape cursorShape)
        {
            _pCursor = Melmedex.UI.Toolkit.QTC.Cursor.new_melviren_qt_Cursor(cursorShape);
        }

        /// <summary>
        /// Constructs the cursor from an image.
        /// </summary>
        /// <param name="image"></param>
        public Cursor(Interfaces.Drawing.IImage image)
        {
            // Only this toolkit's Image carries the native object the interop call needs.
            var qtImage = image as Drawing.Image;
            if (qtImage == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Image type.");
            }

            _pCursor = Melmedex.UI.Toolkit.QTC.Cursor.new_melviren_qt_CursorFromImage(qtImage.InternalObject);
        }

        /// <summary>
        /// Constructs an empty cursor.
        /// </summary>
        public Cursor()
        {
        }

        /// <summary>
        /// Both arguments go unchanged to the native constructor; the Current getter passes true
        /// for deleteQCursor.
        /// </summary>
        internal Cursor(IntPtr pQCursor, bool deleteQCursor)
        {
            _pCursor = Melmedex.UI.Toolkit.QTC.Cursor.new_melviren_qt_CursorFromQCursor(pQCursor, deleteQCursor);
        }

        /// <summary>
        /// Returns/sets the opaque datatype associated with this data object.
        /// </summary>
        public object Tag
        {
            get => _tag;
            set => _tag = value;
        }

        /// <summary>
        /// Returns/sets the current cursor.
        /// </summary>
        public Interfaces.ICursor Current
        {
            get
            {
                var qCursor = Melmedex.UI.Toolkit.QTC.Cursor.melviren_qt_Cursor_getCurrentAsQCursor();
                // A zero pointer means no cursor is current, which is reported as null.
                if (qCursor == System.IntPtr.Zero)
                {
                    return null;
                }

                return new Cursor(qCursor, true);
            }
            set
            {
                // Set the null value cursor
                if (value == null)
                {
                    // Passing IntPtr.Zero clears the current cursor.
                    Melmedex.UI.Toolkit.QTC.Cursor.melviren_qt_Cursor_setCurrent(System.IntPtr.Zero);
                    return;
                }

                // Only this class exposes the native handle needed by the setter.
                var qtCursor = value as Cursor;
                if (qtCursor == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Cursor type.");
                }

                Melmedex.UI.Toolkit.QTC.Cursor.melviren_qt_Cursor_setCurrent(qtCursor.InternalObject);
            }
        }

        public DrawingPoint Position
        {
            get => Melmedex.UI.Toolkit.QTC.Cursor.melviren_qt_Cursor_getPosition();
            set => Melmedex.UI.Toolkit.QTC.Cursor.melviren_qt_Cursor_setPosition(value);
        }

        public void Dispose()
        {
            Melmedex.UI.Toolkit.QTC.Cursor.delete_melviren_qt_Cursor(_pCursor);
            // Zeroing the handle makes two disposed or empty cursors compare equal.
            _pCursor = System.IntPtr.Zero;
            _tag = null;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj as Interfaces.ICursor);
        }

        public bool Equals(Interfaces.ICursor curs)
        {
            if ((object)curs == null) return false;
            // Equal when both handles match. The cast throws InvalidCastException for any other
            // ICursor implementation.
            return (_pCursor == ((Cursor) curs)._pCursor);
        }

        internal IntPtr InternalObject => _pCursor;
    }
}
