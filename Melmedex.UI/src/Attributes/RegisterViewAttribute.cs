using Melmedex.UI.Views;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// Attribute for a View
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class RegisterViewAttribute : System.Attribute
    {
        private string _viewName;
        private ViewCategory _viewCategory;
        private bool _viewVisibility;
        private bool _showInViewMenu;
        private bool _restoreVisibilityFromPriorSession;
        private string _icon;
        private string _menuLocation;

        /// <summary>
        /// Create a new attribute for view.
        /// </summary>
        /// <param name="viewName">Name of the view</param>
        /// <param name="viewCategory">View demension. One of 2D/3D view. This is a hint for placing the view at one of two locations on GUI</param>
        /// <param name="viewVisibility">View visibility.</param>
        /// <param name="showInViewMenu">Flag to indicate if View should be shown in View menu</param>
        public RegisterViewAttribute(string viewName, ViewCategory viewCategory, bool viewVisibility, bool showInViewMenu)
        {
            _viewName = viewName;
            _viewCategory = viewCategory;
            _viewVisibility = viewVisibility;
            _showInViewMenu = showInViewMenu;
            // Every constructor passes through this one, so restoring visibility from the prior
            // session is on unless the setter turns it off.
            _restoreVisibilityFromPriorSession = true;
        }

        /// <summary>
        /// Create a new attribute for view
        /// </summary>
        /// <param name="viewName">Name of the view</param>
        /// <param name="viewCategory">View demension. One of 2D/3D view. This is a hint for placing the view at one of two locations on GUI</param>
        /// <param name="viewVisibility">View visibility.</param>
        public RegisterViewAttribute(string viewName, ViewCategory viewCategory, bool viewVisibility)
            : this(viewName, viewCategory, viewVisibility, true)
        {
        }

        /// <summary>
        /// Create a new attribute
        /// </summary>
        /// <param name="viewName">Name of the view</param>
        /// <param name="viewCategory">View demension. One of 2D/3D view. This is a hint for placing the view at one of two locations on GUI</param>
        public RegisterViewAttribute(string viewName, ViewCategory viewCategory)
            : this(viewName, viewCategory, true)
        {
        }

        /// <summary>
        /// Returns the name of the view
        /// </summary>
        public string Name
        {
            get { return _viewName; }
        }

        /// <summary>
        /// Returns the view category
        /// </summary>
        public ViewCategory ViewCategory
        {
            get { return _viewCategory; }
        }

        /// <summary>
        /// Returns the view visibility
        /// </summary>
        public bool ViewVisibility
        {
            get { return _viewVisibility; }
        }

        /// <summary>
        /// Returns the flag to enable/disable showing the view in view menu
        /// </summary>
        public bool ShowInViewMenu
        {
            get { return _showInViewMenu; }
        }

        /// <summary>
        /// Restore the visibility state of the view from prior session
        /// </summary>
        public bool RestoreVisibilityFromPriorSession
        {
            get { return _restoreVisibilityFromPriorSession; }
            set { _restoreVisibilityFromPriorSession = value; }
        }

        /// <summary>
        /// Gets and sets icon to use for window
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// Menu location for the view.
        /// </summary>
        public string MenuLocation
        {
            get { return _menuLocation; }
            set { _menuLocation = value; }
        }
    }

}
