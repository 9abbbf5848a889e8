using System;
using System.Collections.Generic;

namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Attribute for specifying the menu location. Whenever there is usage of ContextMenu, the menu creator 
    /// search for this attribute to figure out the location of the menu entry. Although the location will be 
    /// expressed in terms of groups. 
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContextMenuEntryAttribute : System.Attribute
    {
        /// <summary>
        /// The raw comma-separated location; MenuLocation splits it on each read, so a null here
        /// yields an empty list rather than an exception.
        /// </summary>
        string _menuLocationString;
        private const int DEFAULT_PRIORITY_VALUE = 50;
        /// <summary>
        /// Every entry starts at 50, so entries that never set Priority tie with each other and are
        /// ordered by whatever the reader does with ties.
        /// </summary>
        float _priorityValue = DEFAULT_PRIORITY_VALUE;
        bool _created = false;
        bool _isDefault = false;
        string _contextMenuName = "Standard";
        object _tag;

        /// <summary>
        /// Constructor for ContextMenuEntryAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ContextMenuEntryAttribute()
        {
            // Only the public constructor marks the attribute as created; an instance built
            // through the internal constructor reports Created as false.
            _created = true;
        }

        /// <summary>
        /// Constructor for ContextMenuEntryAttribute
        /// </summary>
        internal ContextMenuEntryAttribute(object tag)
        {
            // This constructor leaves Created false and keeps the menu name "Standard", so it
            // stands for an entry the framework made rather than one declared on a class.
            _tag = tag;
           
        }
       
        /// <summary>
        /// Get the menu location as list of strings
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public List<string> MenuLocation
        {
            get
            {
                // A new list is built on every call, so changing the returned list does not change
                // this attribute.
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
        /// Get/set whether the entry is the default entry for the context menu
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        /// <summary>
        /// Tag property set by the Context menu manager
        /// </summary>
        internal Object Tag
        {
            get { return _tag; }
        }

        /// <summary>
        /// Get/set the context menu name
        /// </summary>
        public string ContextMenuName
        {
            get { return _contextMenuName; }
            set { _contextMenuName = value; }
        }
    }
}
