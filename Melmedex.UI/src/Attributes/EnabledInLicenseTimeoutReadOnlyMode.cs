using System;

namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// This attribute is designed to let GuiOperations get enabled when users are 
    /// working in license timeout read only mode. This attribute is not published. 
    /// That is, this is mainly used in APIs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class EnabledInLicenseTimeoutReadOnlyMode : Attribute
    {
        /// <summary>
        /// A marker with no data; only its presence on a class matters, and with Inherited set,
        /// subclasses of a marked operation carry it too.
        /// </summary>
        public EnabledInLicenseTimeoutReadOnlyMode()
        {
        }
    }
}
