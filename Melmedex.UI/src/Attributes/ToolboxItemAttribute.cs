namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// This attribute is intended to specify the location of GuiOperation on Toolbox.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ToolboxItemAttribute : System.Attribute
    {
        private const int DEFAULT_PRIORITY_VALUE = 50;
        string _groupName;
        float _priorityValue = DEFAULT_PRIORITY_VALUE;
        bool _created = false;

        /// <summary>
        /// Create a new attribute that will be given to GuiOperation
        /// If the group name empty or null the Quick access group will be considered
        /// </summary>
        /// <param name="groupName">Group name for the location of an operation on toolbox.</param>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolboxItemAttribute(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                // A null or empty group name puts the item in the quick actions group, so
                // GroupName is never null or empty.
                _groupName = GuiOperationToolboxModel.QuickActionsGroupName;
            }
            else
            {
                _groupName = groupName;
            }
            _created = true;
        }

        /// <summary>
        /// Gets the group name for the location of an operation on toolbox.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string GroupName
        {
            get { return _groupName; }
        }

        /// <summary>
        /// Gets/sets the priority for location of an operation on toolbox in the scope of its group.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public float Priority
        {
            get { return _priorityValue; }
            set { _priorityValue = value; }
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
    }

}
