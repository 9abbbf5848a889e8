namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Attribute for specifying a toolbar, its priority and whether it is shown in the tool bars menu.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ToolbarAttribute : System.Attribute
    {
        private const int DEFAULT_PRIORITY_VALUE = 50;
        float _priorityValue = DEFAULT_PRIORITY_VALUE;
        bool _created = false;
        /// <summary>
        /// A toolbar appears in the toolbars menu unless a declaration sets this to false.
        /// </summary>
        bool _showInToolBarsMenu = true;
        
        /// <summary>
        /// Constructor for ToolbarAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolbarAttribute()
        {
            // Created is true only through this constructor, which lets readers tell a declared
            // toolbar apart from one the framework creates by other means.
            _created = true;
        }
        
        /// <summary>
        /// Gets and sets whether we should show this item to tool bar menu or not.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public bool ShowInToolBarsMenu
        {
            get { return _showInToolBarsMenu; }
            set { _showInToolBarsMenu = value; }
        }

        /// <summary>
        /// Get/set the priority for this Attribute.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public float Priority
        {
            get { return _priorityValue; }
            set { _priorityValue = value; }
        }

        /// <summary>
        /// Property to check whether the Toolbar Attribute is created by the user or the 
        /// default one has been instantiated.
        /// </summary>
        public bool Created
        {
            get { return _created; }
        }

    }

}
