/*
 * Event data carrying one frame number, set once in the constructor and exposed read-only through
 * CurrentFrame, with no range check on the value.
 */
using System;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;
using Melmedex.Core;
using Melmedex.Core.Events;
using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI
{
    public class CurrentFrameChangedEventArgs : System.EventArgs
    {
        private int _currentFrame;

        public CurrentFrameChangedEventArgs(int currentFrame)
        {
            _currentFrame = currentFrame;
        }

        public int CurrentFrame
        {
            get { return _currentFrame; }
        }
    }
}
