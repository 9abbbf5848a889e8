using System;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// Attribute for "specifying the location" class for the UI components. This will be used by toolbar and ribbon.
    /// This is the main attribute user should use to specify an operation to show up on the toolbar.
    /// By default, it will show up at the main toolbar.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    public abstract class ToolbarItemBaseAttribute : System.Attribute
    {
        /// <summary>
        /// Each group sorts by priority; an item that never sets Priority gets 50, so it ties with
        /// other items left at the default.
        /// </summary>
        private const int DEFAULT_PRIORITY_VALUE = 50;
        /// <summary>
        /// Specification of the location for the attribute's UI at AEDT screen
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        [Flags]
        public enum ToolBarLocation
        {
            /// <summary>
            /// Indicates that the UI component will be shown at the main toolbar
            /// </summary>
            [Melmedex.Utilities.Sdk.PublishedAttribute()]
            Main = 1,
            /// <summary>
            /// Indicates that the UI component will be shown at the explorer's toolbar
            /// </summary>
            [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
            Explorer = 2,
            /// <summary>
            /// Indicates that the UI component will be shown at both the toobars
            /// </summary>
            [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
            Both = 3,
            /// <summary>
            /// Indicates that the UI component will be shown in the quick access bar
            /// </summary>
            [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
            QuickAccess = 4,
            /// <summary>
            /// Indicates that the UI component will be shown in the tab location bar. This is obsolete.There is no tab location bar for the actions
            /// </summary>
            [System.Obsolete]
            [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
            TabToolbar = 8,
        }

        float _priorityValue = DEFAULT_PRIORITY_VALUE;
        string _groupName;
        /// <summary>
        /// Location is a set of flags. Both equals Main | Explorer, which is 1 | 2 = 3, so setting
        /// Both turns on two bits and each Show property sees its own bit.
        /// </summary>
        ToolBarLocation _location = ToolBarLocation.Main ;
        string _toolTipText;
        string _localizationComment;
        bool _showText = true;
        bool _created = false;

        /// <summary>
        /// Creates a new instance of <see cref="ToolbarItemBaseAttribute"/>.
        /// </summary>
        /// <param name="groupName">Group name for the location of an operation on toolbar.</param>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolbarItemBaseAttribute(string groupName)
        {
            // A null or empty group name falls back to "Project", the same group the parameterless
            // ToolbarButtonAttribute uses, so GroupName is never null or empty.
            if (string.IsNullOrEmpty(groupName))
            {
                groupName = "Project";
            }
            _groupName = groupName;
            // Every subclass goes through this constructor, so Created is true for any instance
            // built in code.
            _created = true;
        }

        /// <summary>
        /// Gets the group name for the location of an operation on toolbar.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string GroupName
        {
            get { return _groupName; }
        }

        /// <summary>
        /// Gets/sets the priority for location of an operation on toolbar in the scope of its group.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public float Priority
        {
            get { return _priorityValue; }
            set { _priorityValue = value; }
        }

        /// <summary>
        /// Gets/sets whether show the text as caption in GUI or not.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public bool ShowText
        {
            get { return _showText; }
            set { _showText = value; }
        }

        /// <summary>
        /// Gets or sets Tooltip help text for operation.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        /// <summary>
        /// Localization comment that will used in localization process. This information is only used at build process of Add-In.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public string LocalizationComment
        {
            get { return _localizationComment; }
            set { _localizationComment = value; }
        }
      
        /// <summary>
        /// True if attribute is created by the user of object model.
        /// False if object model automatically instantiates this attribute with the default constructor 
        /// because the target class coontains no attribute of this type. 
        /// </summary>
        public bool Created
        {
            get { return _created; }
        }
        /// <summary>
        /// ToolBarDisplay value flags
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolBarLocation Location
        {
            get { return _location; }
            set { _location = value; }
        }
        
        /// <summary>
        /// Gets and sets whether to show on pod toolbar or not.
        /// </summary>
        internal bool ShowOnPodToolbar
        {
            // Tests only the Explorer bit, so this is true for both Explorer and Both.
            get { return (_location & ToolBarLocation.Explorer) == ToolBarLocation.Explorer; }
            set
            {
                // Sets or clears only the Explorer bit and leaves the others alone; for example,
                // clearing it on Both (3) leaves Main (1).
                if (value)
                    _location |= ToolBarLocation.Explorer;
                else
                    _location &= ~ToolBarLocation.Explorer;
            }
        }

        /// <summary>
        /// Gets and sets whether to show on main toolbar or not.
        /// </summary>
        internal bool ShowOnMainToolbar
        {
            get { return (_location & ToolBarLocation.Main) == ToolBarLocation.Main; }
            set
            {
                // Changes only the Main bit; for example, setting it on Explorer (2) gives Both
                // (3).
                if (value)
                    _location |= ToolBarLocation.Main;
                else
                    _location &= ~ToolBarLocation.Main;
            }
        }

        /// <summary>
        /// Gets and sets whether to show on quick access toolbar or not.
        /// </summary>
        internal bool ShowOnQuickAccessBar
        {
            get { return (_location & ToolBarLocation.QuickAccess) == ToolBarLocation.QuickAccess; }
            set
            {
                // QuickAccess is bit 4 and sits apart from Both, so an item can be on the quick
                // access bar and on either toolbar at once.
                if (value)
                    _location |= ToolBarLocation.QuickAccess;
                else
                    _location &= ~ToolBarLocation.QuickAccess;
            }
        }
    }
}
