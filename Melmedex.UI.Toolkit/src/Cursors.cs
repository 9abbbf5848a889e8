/*
 * Keeps one lazily built Cursor per standard shape in static fields. Each getter creates its
 * cursor on first access and returns the cached instance afterwards, so repeated reads give the
 * same object and reference comparisons such as the one against Cursors.Default in Cursor.Current
 * hold. OpenHand and ClosedHand are built from embedded images rather than from a CursorShape.
 * Dispose releases every cached cursor and clears its field, after which the next getter call
 * builds a fresh instance.
 */
namespace Melmedex.UI.Toolkit
{
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Interfaces;
    using Melmedex.Utilities.Sdk;

    [Published]
    public sealed class Cursors
    {
        /// <summary>
        /// Arrow and Default both use CursorShape.Arrow but are separate instances.
        /// Cursor.Current's setter checks for the Default instance by reference, so under Qt it
        /// matters which of the two a caller passes.
        /// </summary>
        private static Cursor _arrow;
        private static Cursor _default;
        /// <summary>
        /// Each field here follows the same rule: it is null until its getter first runs, and null
        /// again after Dispose.
        /// </summary>
        private static Cursor _upArrow;
        private static Cursor _cross;
        private static Cursor _wait;
        private static Cursor _iBeam;
        private static Cursor _sizeVer;
        private static Cursor _sizeHor;
        private static Cursor _sizeBDiag;
        private static Cursor _sizeFDiag;
        private static Cursor _sizeAll;
        private static Cursor _blank;
        private static Cursor _splitH;
        private static Cursor _splitV;
        private static Cursor _pointingHand;
        private static Cursor _forbidden;
        private static Cursor _whatsThis;
        private static Cursor _busy;
        private static Cursor _bitmap;
        private static Cursor _openHand;
        private static Cursor _closedHand;

        [Published]
        public static Cursor Arrow
        {
            get
            {
                // The first access builds the cursor, and later calls return the cached one until
                // Dispose clears the field.
                if (_arrow == null)
                {
                    _arrow = new Cursor(CursorShape.Arrow);
                }
                return _arrow;
            }
        }

        [Published]
        public static Cursor Default
        {
            get
            {
                // Default is created apart from _arrow even though the shape is the same, which
                // gives it its own identity.
                if (_default == null)
                {
                    _default = new Cursor(CursorShape.Arrow);
                }
                return _default;
            }
        }

        [Published]
        public static Cursor UpArrow
        {
            get
            {
                if (_upArrow == null)
                {
                    _upArrow = new Cursor(CursorShape.UpArrow);
                }
                return _upArrow;
            }
        }

        [Published]
        public static Cursor Cross
        {
            get
            {
                if (_cross == null)
                {
                    _cross = new Cursor(CursorShape.Cross);
                }
                return _cross;
            }
        }

        [Published]
        public static Cursor Wait
        {
            get
            {
                if (_wait == null)
                {
                    _wait = new Cursor(CursorShape.Wait);
                }
                return _wait;
            }
        }

        [Published]
        public static Cursor IBeam
        {
            get
            {
                if (_iBeam == null)
                {
                    _iBeam = new Cursor(CursorShape.IBeam);
                }
                return _iBeam;
            }
        }

        [Published]
        public static Cursor SizeVertical
        {
            get
            {
                if (_sizeVer == null)
                {
                    _sizeVer = new Cursor(CursorShape.SizeVer);
                }
                return _sizeVer;
            }
        }

        [Published]
        public static Cursor SizeHorizontal
        {
            get
            {
                if (_sizeHor == null)
                {
                    _sizeHor = new Cursor(CursorShape.SizeHor);
                }
                return _sizeHor;
            }
        }

        [Published]
        public static Cursor SizeNESW
        {
            get
            {
                // SizeNESW maps to CursorShape.SizeBDiag and SizeNWSE below maps to SizeFDiag, so
                // the public names differ from the shape names.
                if (_sizeBDiag == null)
                {
                    _sizeBDiag = new Cursor(CursorShape.SizeBDiag);
                }
                return _sizeBDiag;
            }
        }

        [Published]
        public static Cursor SizeNWSE
        {
            get
            {
                if (_sizeFDiag == null)
                {
                    _sizeFDiag = new Cursor(CursorShape.SizeFDiag);
                }
                return _sizeFDiag;
            }
        }

        [Published]
        public static Cursor SizeAll
        {
            get
            {
                if (_sizeAll == null)
                {
                    _sizeAll = new Cursor(CursorShape.SizeAll);
                }
                return _sizeAll;
            }
        }

        [Published]
        public static Cursor Blank
        {
            get
            {
                if (_blank == null)
                {
                    _blank = new Cursor(CursorShape.Blank);
                }
                return _blank;
            }
        }

        [Published]
        public static Cursor SplitHorizontal
        {
            get
            {
                if (_splitH == null)
                {
                    // SplitHorizontal and SplitVertical use their own split shapes, which are
                    // separate from SizeHorizontal and SizeVertical.
                    _splitH = new Cursor(CursorShape.SplitH);
                }
                return _splitH;
            }
        }

        [Published]
        public static Cursor SplitVertical
        {
            get
            {
                if (_splitV == null)
                {
                    _splitV = new Cursor(CursorShape.SplitV);
                }
                return _splitV;
            }
        }

        [Published]
        public static Cursor PointingHand
        {
            get
            {
                if (_pointingHand == null)
                {
                    _pointingHand = new Cursor(CursorShape.PointingHand);
                }
                return _pointingHand;
            }
        }

        [Published]
        public static Cursor Forbidden
        {
            get
            {
                if (_forbidden == null)
                {
                    _forbidden = new Cursor(CursorShape.Forbidden);
                }
                return _forbidden;
            }
        }

        /// <summary>
        /// WhatsThis, OpenHand and ClosedHand carry no [Published] attribute, unlike the other
        /// getters here.
        /// </summary>
        public static Cursor WhatsThis
        {
            get
            {
                if (_whatsThis == null)
                {
                    _whatsThis = new Cursor(CursorShape.WhatsThis);
                }
                return _whatsThis;
            }
        }

        [Published]
        public static Cursor Busy
        {
            get
            {
                if (_busy == null)
                {
                    _busy = new Cursor(CursorShape.Busy);
                }
                return _busy;
            }
        }

        [Published]
        public static Cursor Bitmap
        {
            get
            {
                if (_bitmap == null)
                {
                    _bitmap = new Cursor(CursorShape.Bitmap);
                }
                return _bitmap;
            }
        }

        public static Cursor OpenHand
        {
            get
            {
                if (_openHand == null)
                {
                    // ReadInImage fills the image through its out parameter using the resource
                    // name, and the public Cursor(Image) constructor then builds the cursor from
                    // it.
                    Image image;
                    EmbeddedImageAndIconLibrary.ReadInImage("OpenHand.png", out image);
                    _openHand = new Cursor(image);
                    // The Image is disposed right after the cursor is built from it. Only the
                    // cursor is cached; the image is not kept.
                    image.Dispose();
                }
                return _openHand;
            }
        }

        public static Cursor ClosedHand
        {
            get
            {
                if (_closedHand == null)
                {
                    // Follows the same steps as OpenHand with ClosedHand.png: read the image,
                    // build the cursor, dispose the image, cache the cursor.
                    Image image;
                    EmbeddedImageAndIconLibrary.ReadInImage("ClosedHand.png", out image);
                    _closedHand = new Cursor(image);
                    image.Dispose();
                }
                return _closedHand;
            }
        }

        /// <summary>
        /// Releases every cursor built so far. Fields that are still null are skipped, so calling
        /// this before any getter, or twice in a row, disposes nothing extra. Instances that
        /// callers already hold are disposed as well and are not replaced.
        /// </summary>
        internal static void Dispose()
        {
            if (_arrow != null)
            {
                // The cursor is disposed before its field is cleared, so the next getter builds a
                // new cursor instead of returning a disposed one.
                _arrow.Dispose();
                _arrow = null;
            }
            if (_default != null)
            {
                // _default is disposed on its own because it is a separate object from _arrow,
                // even with the same shape.
                _default.Dispose();
                _default = null;
            }
            if (_upArrow != null)
            {
                _upArrow.Dispose();
                _upArrow = null;
            }
            if (_cross != null)
            {
                _cross.Dispose();
                _cross = null;
            }
            if (_wait != null)
            {
                _wait.Dispose();
                _wait = null;
            }
            if (_iBeam != null)
            {
                _iBeam.Dispose();
                _iBeam = null;
            }
            if (_sizeVer != null)
            {
                _sizeVer.Dispose();
                _sizeVer = null;
            }
            if (_sizeHor != null)
            {
                _sizeHor.Dispose();
                _sizeHor = null;
            }
            if (_sizeBDiag != null)
            {
                _sizeBDiag.Dispose();
                _sizeBDiag = null;
            }
            if (_sizeFDiag != null)
            {
                _sizeFDiag.Dispose();
                _sizeFDiag = null;
            }
            if (_sizeAll != null)
            {
                _sizeAll.Dispose();
                _sizeAll = null;
            }
            if (_blank != null)
            {
                _blank.Dispose();
                _blank = null;
            }
            if (_splitH != null)
            {
                _splitH.Dispose();
                _splitH = null;
            }
            if (_splitV != null)
            {
                _splitV.Dispose();
                _splitV = null;
            }
            if (_pointingHand != null)
            {
                _pointingHand.Dispose();
                _pointingHand = null;
            }
            if (_forbidden != null)
            {
                _forbidden.Dispose();
                _forbidden = null;
            }
            if (_whatsThis != null)
            {
                _whatsThis.Dispose();
                _whatsThis = null;
            }
            if (_busy != null)
            {
                _busy.Dispose();
                _busy = null;
            }
            if (_bitmap != null)
            {
                _bitmap.Dispose();
                _bitmap = null;
            }
            if (_openHand != null)
            {
                // The hand cursors are cleared like the shape cursors, and their next access reads
                // the embedded image again.
                _openHand.Dispose();
                _openHand = null;
            }
            if (_closedHand != null)
            {
                _closedHand.Dispose();
                _closedHand = null;
            }
        }
    }
}
