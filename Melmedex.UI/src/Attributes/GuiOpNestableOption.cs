namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Scope occurs when a given condition might follow a behavior pattern  defining the condition
    /// of the system.  "Default" is the case where the behavior pattern depends on the system
    /// mode of operation that has been agreed to by the consumers of the software .
    /// </summary>
    internal enum GuiOpNestableOption
    {
        /// <summary>
        /// AlwaysTrue and AlwaysFalse fix nesting either way. Default and AgainstDefault depend on
        /// the default rule, which disallows nesting.
        /// </summary>
        AlwaysTrue,         //Option for AlwaysAvailable operation
        AlwaysFalse,
        Default,            // The default operation assumes nesting is not allowable
        AgainstDefault      // For those who prefer that nesting always be allowed , this will violate the default
    }
}
