/*
 * Carries a slider's position after a move as one integer, set at construction and read-only to
 * handlers.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class SliderMovedEventArgs : EventArgs
    {
        private int _position;

        public SliderMovedEventArgs(int position)
        {
            _position = position;
        }

        [Melmedex.Utilities.Sdk.Published]
        public int Position
        {
            get { return _position; }
        }
    }
}
