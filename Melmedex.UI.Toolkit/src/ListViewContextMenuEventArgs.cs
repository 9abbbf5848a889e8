/*
 * Carries the selection and pointer positions for the ListView event raised before a context menu
 * is shown. The public constructor takes the values directly, while the internal one converts the
 * native arguments that ListView's Callback receives. X, Y and Location all read the client point,
 * and the Global members read the global point.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class ListViewContextMenuEventArgs : EventArgs
    {
        private ListView.SelectedListViewIndicesCollection _selectedIndices;
        private Point _clientPoint;
        private Point _globalPoint;

        /// <summary>
        /// Stores the arguments as given, without checks.
        /// </summary>
        public ListViewContextMenuEventArgs(ListView.SelectedListViewIndicesCollection selectedIndices, Point clientPt, Point globalPt)
        {
            _selectedIndices = selectedIndices;
            _clientPoint = clientPt;
            _globalPoint = globalPt;
        }

        /// <summary>
        /// Wrapping the native selected indices also sets that native collection's Tag to the new
        /// wrapper.
        /// </summary>
        internal ListViewContextMenuEventArgs(Interfaces.ListViewContextMenuEventArgs oldArgs)
        {
            _selectedIndices = new ListView.SelectedListViewIndicesCollection(oldArgs.SelectedIndices);
            _clientPoint = oldArgs.Location;
            _globalPoint = oldArgs.GlobalLocation;
        }

        [Published]
        public ListView.SelectedListViewIndicesCollection SelectedIndices
        {
            get { return _selectedIndices; }
        }

        [Published]
        public int X
        {
            get { return _clientPoint.X; }
        }

        [Published]
        public int Y
        {
            get { return _clientPoint.Y; }
        }

        [Published]
        public Point Location
        {
            get { return _clientPoint; }
        }

        [Published]
        public int GlobalX
        {
            get { return _globalPoint.X; }
        }

        [Published]
        public int GlobalY
        {
            get { return _globalPoint.Y; }
        }

        [Published]
        public Point GlobalLocation
        {
            get { return _globalPoint; }
        }
    }
}
