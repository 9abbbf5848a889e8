/*
 * Event data for a drop-down button click: Location is in global coordinates, and handlers may set
 * Cancel.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class TabDropDownButtonClickedEventArgs : EventArgs
    {
        public Point Location { get; private set; }
        public bool Cancel { get; set; }
        public TabDropDownButtonClickedEventArgs(Point pt)
        {
            Location = pt;
            Cancel = false;
        }
    }
}
