/*
 * Reports a scrollable control's current horizontal and vertical offsets, and optionally whether
 * each direction sits at its maximum. The two-argument constructor leaves both at-maximum states
 * at -1 through their field initializers. The four-argument constructor maps each bool to 1 or 0.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ScrollableControlScrolledEventArgs : EventArgs
    {
        private int _curHorizOffset;
        private int _curVertOffset;

        /// <summary>
        /// Initializers run before either constructor body, so -1 stays unless the four-argument
        /// constructor overwrites it.
        /// </summary>
        private int _horizAtMaximumState = -1;
        private int _vertAtMaximumState = -1;

        public ScrollableControlScrolledEventArgs(int curHorizOffset, int curVertOffset)
        {
            _curHorizOffset = curHorizOffset;
            _curVertOffset = curVertOffset;
        }

        public ScrollableControlScrolledEventArgs(int curHorizOffset, int curVertOffset, bool horizAtMax,
            bool vertAtMax)
        {
            _curHorizOffset = curHorizOffset;
            _curVertOffset = curVertOffset;
            // With horizAtMax true and vertAtMax false, CurrentHorizontalAtMaximum reads 1 and
            // CurrentVerticalAtMaximum reads 0.
            _horizAtMaximumState = horizAtMax ? 1 : 0;
            _vertAtMaximumState = vertAtMax ? 1 : 0;
        }

        [Melmedex.Utilities.Sdk.Published]
        public int CurrentHorizontalOffset
        {
            get { return _curHorizOffset; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public int CurrentVerticalOffset
        {
            get { return _curVertOffset; }
        }

        // these states are 0 if false, 1 if true, and -1 
        // if no information was supplied by the application
        public int CurrentVerticalAtMaximum
        {
            get { return _vertAtMaximumState; }
        }

        public int CurrentHorizontalAtMaximum
        {
            get { return _horizAtMaximumState; }
        }
    }
}
