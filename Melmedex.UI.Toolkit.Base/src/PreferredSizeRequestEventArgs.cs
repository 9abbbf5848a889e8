/*
 * Lets a handler return a preferred size through PreferredSize, which holds the field's default
 * until a handler assigns it.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class PreferredSizeRequestEventArgs : EventArgs
    {
        private Size _preferredSize;
        public PreferredSizeRequestEventArgs()
        { }
        public Size PreferredSize
        {
            get { return _preferredSize; }
            set { _preferredSize = value; }
        }
    }
}
