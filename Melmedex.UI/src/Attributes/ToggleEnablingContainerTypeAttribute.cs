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
    public sealed class ToggleEnablingContainerTypeAttribute : System.Attribute
    {
        string _toggleType;

        /// <summary>
        /// Constructor for ToggleEnablingContainerTypeAttribute
        /// </summary>
        /// <param name="toggleType"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public ToggleEnablingContainerTypeAttribute(string toggleType)
        {
            // The paired container type is given as a string rather than a Type, so a misspelt
            // name is not caught when the code compiles.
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
