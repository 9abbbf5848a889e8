namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// Attribute for specifying a tool bar combo box component
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    internal sealed class ToolbarComboBoxAttribute : ToolbarItemBaseAttribute
    {
        /// <summary>
        /// Constructor for ToolbarComboBoxAttribute
        /// </summary>
        public ToolbarComboBoxAttribute(string groupName) : base(groupName)
        {

        }
    }

}
