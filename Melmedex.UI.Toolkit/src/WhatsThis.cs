namespace Melmedex.UI.Toolkit
{
    using Melmedex.Utilities;
    using Melmedex.UI.Toolkit.Drawing;
    using IUIWhatsThis = global::Melmedex.UI.Toolkit.Interfaces.IWhatsThis;

    /// <summary>
    /// Displays context-sensitive help text.
    /// </summary>
    public class WhatsThis
    {
        IUIWhatsThis _whatsThis;
        /// <summary>
        /// Shared backend object for the static mode methods; it is created lazily, has no Tag and
        /// no callback, so link clicks raise no instance event.
        /// </summary>
        static IUIWhatsThis _staticInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="Melmedex.UI.Toolkit.WhatsThis"/> class.
        /// </summary>
        public WhatsThis()
        {
            _whatsThis = UIFactory.newWhatsThis();
            // The Tag maps the backend object back to this wrapper.
            _whatsThis.Tag = this;
            _whatsThis.SetCallbackObject(new Callback(this));
        }

        /// <summary>
        /// Displays the help text.
        /// </summary>
        /// <param name="text">Help text.</param>
        /// <param name="parent">The parent Control.</param>
        /// <param name="pt">A point under the mouse cursor, used to control the display of the help topic.</param>
        public void Show(string text, Control parent, Point pt)
        {
            // parent must be non-null, since its backend control is passed through.
            _whatsThis.Show(text, parent.InternalControl, pt);
        }

        /// <summary>
        /// Hides the help text.
        /// </summary>
        public void Hide()
        {
            _whatsThis.Hide();
        }

        /// <summary>
        /// Enter What's This mode.
        /// </summary>
        public static void EnterWhatsThisMode()
        {
            CheckForStaticInstance();
            _staticInstance.EnterWhatsThisMode();
        }

        /// <summary>
        /// Leave What's This mode.
        /// </summary>
        public static void LeaveWhatsThisMode()
        {
            CheckForStaticInstance();
            _staticInstance.LeaveWhatsThisMode();
        }

        /// <summary>
        /// Event that is raised when a link is clicked.
        /// </summary>
        public event WhatsThisLinkClickedEventDelegate LinkClicked;

        /// <summary>
        /// Raises the LinkClicked event.
        /// </summary>
        protected virtual void OnLinkClicked(WhatsThisLinkClickedEventArgs args)
        {
            // Raised from the backend callback; nothing happens when there are no subscribers.
            if (LinkClicked != null)
                LinkClicked(this, args);
        }

        static void CheckForStaticInstance()
        {
            // The instance is created on first use and shared for the life of the process.
            if (_staticInstance == null)
            {
                _staticInstance = UIFactory.newWhatsThis();
            }
        }

        class Callback : Interfaces.IWhatsThisCallback
        {
            WhatsThis _callback;
            internal Callback(WhatsThis callback)
            {
                _callback = callback;
            }

            /// <summary>
            /// Link clicked callback.
            /// </summary>
            /// <param name="args"></param>
            public void OnLinkClicked(WhatsThisLinkClickedEventArgs args)
            {
                _callback.OnLinkClicked(args);
            }
        }
        /// <summary>
        /// Delegate declaration for the Show method.
        /// </summary>
        public delegate void ShowDelegate(string text, Control parent, Point pt);
    }
}
