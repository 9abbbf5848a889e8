using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// A context menu request in a web browser; a handler sets Cancel to suppress the browser's own menu.
    /// </summary>
    public class ContextMenuEventArgs : EventArgs
    {
        /// <summary>
        /// All fields except Cancel are set once in the constructor and only exposed through
        /// getters.
        /// </summary>
        private ContextMenuEventReason _reason;
        private Point _globalLocation;
        /// <summary>
        /// Both points are stored exactly as passed, with no conversion between them.
        /// </summary>
        private Point _location;
        private Keys _modifierKeys;

        public ContextMenuEventArgs(ContextMenuEventReason reason, Point globalLocation, Point location, Keys modifierKeys)
        {
            _reason = reason;
            _globalLocation = globalLocation;
            _location = location;
            _modifierKeys = modifierKeys;
        }

        public ContextMenuEventReason Reason
        {
            get { return _reason; }
        }

        public Point GlobalLocation
        {
            get { return _globalLocation; }
        }

        public Point Location
        {
            get { return _location; }
        }

        public Keys ModifierKeys
        {
            get { return _modifierKeys; }
        }

        /// <summary>
        /// The only member a handler can change.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
