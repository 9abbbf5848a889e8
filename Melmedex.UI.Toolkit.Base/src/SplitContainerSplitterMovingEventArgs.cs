using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Describes a splitter move by a position and an index, both read-only once constructed.
    /// </summary>
    public class SplitContainerSplitterMovingEventArgs : EventArgs
    {
        private int _position;
        private int _index;

        public SplitContainerSplitterMovingEventArgs(int position, int index)
        {
            _position = position;
            _index = index;
        }

        /// <summary>
        /// The parameterless form leaves Position and Index at their default of 0.
        /// </summary>
        public SplitContainerSplitterMovingEventArgs()
        {

        }

        public int Position
        {
            get { return _position; }
        }

        public int Index
        {
            get { return _index; }
        }
    }
}
