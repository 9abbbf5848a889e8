using System.Collections.Generic;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// This attribute is for specifying the top level menu. 
    /// It is not meant to be used by Add-Ins.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MenuAttribute : System.Attribute
    {
        string _menuLocationString;
        private const int DEFAULT_PRIORITY_VALUE = 50;
        float _priorityValue = DEFAULT_PRIORITY_VALUE;
        bool _created = false;

        /// <summary>
        /// Constructor for MenuAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public MenuAttribute()
        {
            // Created is true for any instance built through this constructor; the false value is
            // left for instances that arrive by another route.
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
                return SplitLocation(_menuLocationString);
            }
        }

        /// <summary>
        /// Gets the menu location String
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string MenuLocationString
        {
            get { return _menuLocationString; }
            set { _menuLocationString = value; }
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

        /// <summary>
        /// Splits on every comma and trims each part; for example " File , Open" gives ["File",
        /// "Open"]. Empty parts are kept, so "File,,Open" gives three items, with an empty one in
        /// the middle. A null input gives an empty list.
        /// </summary>
        internal static List<string> SplitLocation(string menuLocationString)
        {
            List<string> locationList; // output
            if (menuLocationString != null)
            {
                string[] nameComponents = menuLocationString.Split(',');
                locationList = new List<string>(nameComponents.Length);
                foreach (string item in nameComponents)
                {
                    locationList.Add(item.Trim());
                }
            }
            else
            {
                // no location defined
                locationList = new List<string>();
            }

            return locationList;
        }
    }

}
