namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// This attribute is used to determine what GuiOperation should become enabled when  
    /// a GuiOperation becomes disabled. For example, when Move button is enabled Rotate 
    /// should become disabled.
    /// This is useful for toggle buttons in toolbar, standard menu or operation menu.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ToggleEnablingAttribute : System.Attribute
    {
        System.Type _toggleType;

        /// <summary>
        /// Constructor for ToggleEnablingAttribute
        /// </summary>
        /// <param name="toggleType"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToggleEnablingAttribute(System.Type toggleType)
        {
            // AllowMultiple is true, so a class can name several paired operation types, one
            // attribute each.
            _toggleType = toggleType;
        }

        /// <summary>
        /// Type of the attribute that will be paired
        /// </summary> 
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public System.Type ToggleType
        {
            get { return _toggleType; }
        }
    }

}
