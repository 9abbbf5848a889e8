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
    public sealed class ToggleEnablingImplementsAttribute : System.Attribute
    {
        Type _toggleType;

        /// <summary>
        /// Constructor for ToggleEnablingImplementsAttribute
        /// </summary>
        /// <param name="toggleType"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public ToggleEnablingImplementsAttribute(Type toggleType)
        {
            // Takes a Type rather than a string, so the paired type is checked when the code
            // compiles; several of these attributes can be stacked on one class.
            _toggleType = toggleType;
        }

        /// <summary>
        /// Type of the attribute that will be paired
        /// </summary> 
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public Type ToggleType
        {
            get { return _toggleType; }
        }
    }

}
