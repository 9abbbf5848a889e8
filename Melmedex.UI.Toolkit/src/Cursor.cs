/*
 * Wraps a platform cursor object from UIFactory and links the two both ways. Each constructor
 * stores the ICursor and sets its Tag to the wrapper, so a cursor read back from the platform
 * resolves to that same wrapper. Equality and hashing are delegated to the wrapped ICursor. The
 * static Current and Position members go through one shared ICursor, which CheckForStaticInstance
 * creates on first use.
 */
namespace Melmedex.UI.Toolkit
{
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Interfaces;
    using Melmedex.Utilities.Sdk;
    using System;

    [Published]
    public sealed class Cursor : IDisposable
    {
        private Melmedex.UI.Toolkit.Interfaces.ICursor _cursor;
        /// <summary>
        /// This is the shared ICursor behind the static members, and it stays null until the first
        /// static access.
        /// </summary>
        private static ICursor _staticInstance;

        [Published]
        public Cursor(Melmedex.UI.Toolkit.Image image)
        {
            this._cursor = UIFactory.newCursor(image);
            this._cursor.Tag = this;
        }

        internal Cursor(CursorShape cursorShape)
        {
            this._cursor = UIFactory.newCursor(cursorShape);
            this._cursor.Tag = this;
        }

        internal Cursor(Melmedex.UI.Toolkit.Interfaces.ICursor cursor)
        {
            this._cursor = cursor;
            cursor.Tag = this;
        }

        internal Melmedex.UI.Toolkit.Interfaces.ICursor InternalObject
        {
            get
            {
                return this._cursor;
            }
        }

        [Published]
        public void Dispose()
        {
            this._cursor.Dispose();
        }

        [Published]
        public override bool Equals(object obj)
        {
            return this.Equals(obj as Melmedex.UI.Toolkit.Cursor);
        }

        public override int GetHashCode()
        {
            return this.InternalObject.GetHashCode();
        }

        [Published]
        public bool Equals(Melmedex.UI.Toolkit.Cursor other)
        {
            // A null argument gives false. Otherwise two wrappers are equal when their wrapped
            // ICursor objects are, which matches GetHashCode.
            return ((other != null) && this.InternalObject.Equals(other.InternalObject));
        }

        [Published]
        public static Melmedex.UI.Toolkit.Cursor Current
        {
            get
            {
                CheckForStaticInstance();
                Melmedex.UI.Toolkit.Interfaces.ICursor current = _staticInstance.Current;
                if (current == null)
                {
                    return null;
                }
                if (current.Tag is Melmedex.UI.Toolkit.Cursor)
                {
                    return (current.Tag as Melmedex.UI.Toolkit.Cursor);
                }
                // A platform cursor with no wrapper gets one here, and that constructor sets its
                // Tag, so the next read returns this same wrapper.
                return new Melmedex.UI.Toolkit.Cursor(current);
            }
            set
            {
                CheckForStaticInstance();
                // Under Qt the Default cursor is passed down as null. The == here compares
                // references, so only the cached Cursors.Default instance matches, not
                // Cursors.Arrow, even though both use the Arrow shape.
                if (Melmedex.UI.Toolkit.Application.IsUsingQt && (value != null))
                {
                    if (value == Cursors.Default)
                    {
                        value = null;
                    }
                }
                _staticInstance.Current = (value == null) ? null : value.InternalObject;
            }
        }

        [Published]
        public static Point Position
        {
            get
            {
                CheckForStaticInstance();
                return _staticInstance.Position;
            }
            set
            {
                CheckForStaticInstance();
                _staticInstance.Position = value;
            }
        }

        private static void CheckForStaticInstance()
        {
            if (_staticInstance == null)
            {
                _staticInstance = UIFactory.newCursor();
            }
        }
    }
}
