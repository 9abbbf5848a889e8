using System;
using System.Collections.Generic;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// Attribute for specifying the standard tool bar component, along with the menu location 
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ToolbarButtonMenuAttribute : ToolbarItemBaseAttribute
    {

        string _menuLocationString;
        
        /// <summary>
        /// Constructor for ToolbarButtonMenuAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolbarButtonMenuAttribute(string groupName) : base(groupName)
        {
        }

      
        /// <summary>
        /// Get the menu location as list of strings
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public List<string> MenuLocation
        {
            get
            {
                // Unlike the other toolbar items, this one also carries a menu location, split on
                // commas with each level trimmed; an unset location gives an empty list.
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

    }
}
