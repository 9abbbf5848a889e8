using System;
using System.Collections.Generic;

using Melmedex.Utilities.Sdk;


namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Sets the definition of the context menu.
    /// </summary>
    [Published]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContextMenuAttribute : Attribute
    {
        /// <summary>
        /// Constructs a context menu with parameters set to default.
        /// </summary>
        [Published]
        public ContextMenuAttribute()
        {
            // Set only by the constructor, so Created shows that the attribute was actually built.
            _created = true;
        }

        private string _menuLocationString;

        /// <summary>
        /// Specific location in string format (separated by /), if you need to customize the menu item location.
        /// </summary>
        [Published]
        public string MenuLocationString
        {
            get { return _menuLocationString; }
            set { _menuLocationString = value; }
        }

        /// <summary>
        /// List of strings specifies the location to place the created menu location.
        /// </summary>
        [Published(Melmedex.Utilities.Sdk.SupportLevel.SemiPublic)]
        public List<string> MenuLocation
        {
            // Split freshly on every read, so changing MenuLocationString is reflected at once.
            get { return MenuAttribute.SplitLocation(_menuLocationString); }
        }

        private string _contextMenuName = "Standard";

        /// <summary>
        /// The name of the context menu to insert the current menu entry.
        /// </summary>
        public string ContextMenuName
        {
            get { return _contextMenuName; }
            set { _contextMenuName = value; }
        }

        /// <summary>
        /// Entries that give no priority get 50; a higher value is ranked earlier.
        /// </summary>
        private const int DEFAULT_PRIORITY_VALUE = 50;
        private float _priorityValue = DEFAULT_PRIORITY_VALUE;

        /// <summary>
        /// Specifies the priority of the menu entry with respect to others. Priority specifies the order in which operations are displayed in the menu.
        /// Higher priority is ranked earlier than lower priority.
        /// </summary>
        [Published]
        public float Priority
        {
            get { return _priorityValue; }
            set { _priorityValue = value; }
        }

        private bool _created;

        /// <summary>
        /// Returns the status of the created entry.
        /// </summary>
        public bool Created
        {
            get { return _created; }
        }
    }
}
