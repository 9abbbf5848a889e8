namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// Attribute for specifying the standard Drop Down tool bar component
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ToolbarDropDownButtonAttribute : ToolbarItemBaseAttribute
    {
        /// <summary>
        /// Constructor for ToolbarDropDownButtonAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolbarDropDownButtonAttribute(string groupName)
            : base(groupName)
        {
            // set current value
            ShowText = false;
        }
    }

}
