using System;

namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// This attribute is very similar to the ToggleEnabling attribute 
    /// the difference is that it is used to define the actual go that should get disabled
    /// when the selection has the corresponding go is in the selection
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ToggleEnablingEntityTypeAttribute : System.Attribute
    {
        string _toggleType;

        /// <summary>
        /// Constructor for ToggleEnablingEntityTypeAttribute
        /// </summary>
        /// <param name="toggleType"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public ToggleEnablingEntityTypeAttribute(string toggleType)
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
