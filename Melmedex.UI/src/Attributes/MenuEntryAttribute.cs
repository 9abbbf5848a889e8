using System.Collections.Generic;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// Attribute for specifying the menu location.
    /// Whenever there is usage of Menus, the menu creator search for this attribute to figure out the 
    /// location.  Although the menu location will be expressed in terms of groups. 
    /// (i.e., Fit All, Fit All group, Select etc)
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MenuEntryAttribute : System.Attribute
    {
        string _menuLocationString;
        private const int DEFAULT_PRIORITY_VALUE = 50;
        float _priorityValue = DEFAULT_PRIORITY_VALUE;
        bool _created = false;

        /// <summary>
        /// Constructor for MenuEntryAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public MenuEntryAttribute(string menuLocationString)
        {
            // The location is fixed at construction; there is no setter, unlike MenuAttribute and
            // ContextMenuEntryAttribute.
            _menuLocationString = menuLocationString;
            _created = true;
        }

        /// <summary>
        /// Get the menu location as list of strings
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public List<string> MenuLocation
        {
            get
            {
                // Uses the same splitting as MenuAttribute, so commas separate the levels and
                // whitespace around each level is dropped.
                return MenuAttribute.SplitLocation(_menuLocationString);
            }
        }

        /// <summary>
        /// Gets the menu location String
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string MenuLocationString
        {
            get { return _menuLocationString; }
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
        /// Property to check whether the attribute is created by the user or the 
        /// default one has been instantiated.
        /// </summary>
        public bool Created
        {
            get { return _created; }
        }
    }

}
