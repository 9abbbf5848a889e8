using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Views
{

    /// <summary>
    /// Event arguments that carry the view an event refers to.
    /// </summary>
    [PublishedAttribute]
    public class ViewEventArgs : System.EventArgs
    {
        #region Member Variables

        /// <summary>
        /// The view is fixed at construction and cannot be changed.
        /// </summary>
        private View _view;

        #endregion

        #region Public Properties
        [PublishedAttribute]
        public View View
        {
            get { return _view; }
        }
        #endregion

        #region Constructor
        [PublishedAttribute]
        public ViewEventArgs(View view)
        {
            _view = view;
        }
        #endregion
    }
}
