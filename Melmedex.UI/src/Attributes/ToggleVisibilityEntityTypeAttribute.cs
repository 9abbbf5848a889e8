using System;

namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// This attribute is very similar to the ToggleVisibility attribute 
    /// the difference is that it is used to define the actual UI components that should get disabled
    /// when the selection has component of the type is in the selection
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ToggleVisibilityEntityTypeAttribute : System.Attribute
    {
        string _toggleType;

        /// <summary>
        /// Constructor for ToggleVisibilityEntityTypeAttribute
        /// </summary>
        /// <param name="toggleType"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public ToggleVisibilityEntityTypeAttribute(string toggleType)
        {
            // The entity type is named by a string, so nothing checks when the code compiles that
            // such a type exists; several of these attributes can be stacked on one class.
            _toggleType = toggleType;
        }

        /// <summary>
        /// Type of the attribute that will be paired
        /// </summary> 
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public string ToggleType
        {
            get { return _toggleType; }
        }
    }

}
