namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Attribute for specifying the standard tool bar component
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ToolbarButtonAttribute : ToolbarItemBaseAttribute
    {
        /// <summary>
        /// Constructor for ToolbarButtonAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolbarButtonAttribute() : this("Project")
        {
        }

        /// <summary>
        /// Constructor for ToolbarButtonAttribute
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToolbarButtonAttribute(string groupName) : base(groupName)
        {
        }
    }

}
