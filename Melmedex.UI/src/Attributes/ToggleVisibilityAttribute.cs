namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// This attribute is used to determine what Actions should also become hidden from its container when  
    /// it becomes hidden. For example, when the Faces Find Region Toggle button is hidden the Edges Find Region 
    /// button should also become hidden. 
    /// This is useful for toggle buttons in toolbar, standard menu or operation menu.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ToggleVisibilityAttribute : System.Attribute
    {
        System.Type _toggleType;

        /// <summary>
        /// Constructor for ToggleVisibilityAttribute
        /// </summary>
        /// <param name="toggleType"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public ToggleVisibilityAttribute(System.Type toggleType)
        {
            // AllowMultiple is true, so an operation can hide several paired operation types, each
            // listed in its own attribute.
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
