/*
 * Carries a control's new width and height, each read-only, and a Size built fresh from them on
 * every read.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class SizeChangedEventArgs : EventArgs
    {
        private int _width;
        private int _height;
        public SizeChangedEventArgs(int width, int height)
        {
            _width = width;
            _height = height;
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
            // Passes width then height to the Size constructor; nothing here rejects zero or
            // negative values.
            get { return new Size(_width, _height); }
        }
    }
}
