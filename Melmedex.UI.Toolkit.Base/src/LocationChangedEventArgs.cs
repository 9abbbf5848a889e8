/*
 * Carries a control's new position and dimensions as four integers. It also exposes them combined
 * as a Size and a Rectangle, both built fresh on every read.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class LocationChangedEventArgs : EventArgs
    {
        private int _x;
        private int _y;
        private int _width;
        private int _height;

        public LocationChangedEventArgs(int x, int y, int width, int height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }
        [Melmedex.Utilities.Sdk.Published]
        public int X
        {
            get { return _x; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int Y
        {
            get { return _y; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int Width
        {
            get { return _width; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int Height
        {
            get { return _height; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public Size Size
        {
            // Built from the stored width and height, so width 100 and height 50 give a Size of
            // 100 by 50.
            get { return new Size(_width, _height); }
        }
        [Melmedex.Utilities.Sdk.Published]
        public Rectangle Location
        {
            // Passes X, Y, width and height to the Rectangle constructor in that order, with no
            // check on negative values.
            get { return new Rectangle(_x, _y, _width, _height); }
        }
    }
}
