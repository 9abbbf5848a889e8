/*
 * Describes a mouse event with the button, wheel delta and modifier keys, plus a location in local
 * coordinates and another in global coordinates. Of three constructors, one serves button events
 * and leaves the delta at zero, and one serves wheel events and sets the button to NoButton. The
 * third copies every field from an existing instance. All values are read-only after construction,
 * and Location and GlobalLocation build new Point values from the stored pairs.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class MouseEventArgs : EventArgs
    {
        private MouseButton _button;
        private int _delta;
        private int _xLoc, _yLoc;
        private int _globalX, _globalY;
        private Keys _modifiers;

        /// <summary>
        /// Button form: _delta is never assigned here, so Delta reads 0.
        /// </summary>
        public MouseEventArgs(MouseButton button, int x, int y, int globalX, int globalY, Keys modifiers)
        {
            _button = button;
            _xLoc = x;
            _yLoc = y;
            _globalX = globalX;
            _globalY = globalY;
            _modifiers = modifiers;
        }

        /// <summary>
        /// Wheel form: the delta is stored as given and Button always reports NoButton.
        /// </summary>
        public MouseEventArgs(int delta, int x, int y, int globalX, int globalY, Keys modifiers)
        {
            _button = MouseButton.NoButton;
            _delta = delta;
            _xLoc = x;
            _yLoc = y;
            _globalX = globalX;
            _globalY = globalY;
            _modifiers = modifiers;
        }

        /// <summary>
        /// Reuses the button constructor for the shared fields, then copies the delta that
        /// constructor would leave at zero; a null origArgs throws before the body runs.
        /// </summary>
        public MouseEventArgs(MouseEventArgs origArgs)
            : this(origArgs._button, origArgs._xLoc, origArgs._yLoc, origArgs._globalX, origArgs._globalY, origArgs._modifiers)
        {
            _delta = origArgs._delta;
        }

        [Melmedex.Utilities.Sdk.Published]
        public MouseButton Button
        {
            get { return _button; }
        }

        public int Delta
        {
            get { return _delta; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public int X
        {
            get { return _xLoc; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public int Y
        {
            get { return _yLoc; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public Point Location
        {
            get { return new Point(_xLoc, _yLoc); }
        }

        [Melmedex.Utilities.Sdk.Published]
        public int GlobalX
        {
            get { return _globalX; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public int GlobalY
        {
            get { return _globalY; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public Point GlobalLocation
        {
            get { return new Point(_globalX, _globalY); }
        }

        public Keys Modifiers
        {
            get { return _modifiers; }
        }
    }
}
