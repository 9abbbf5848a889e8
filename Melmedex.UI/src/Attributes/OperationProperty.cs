namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Properties of operations (menu or context menu) that use attributes.
    /// Note that this enumeration is a subset of what can be specified (AttributeOptions) for an attribute argument to be passed to a GuiOperation.
    /// </summary>
    [System.Flags]
    internal enum OperationProperty
    {
        /// <summary>
        /// Default.
        /// </summary>
        None = 0,
        /// <summary>
        /// Visibility is initially on.
        /// </summary>
        Visible = 1,
        /// <summary>
        /// Enabling is initially on.
        /// </summary>
        Enabled = 2,
        /// <summary>
        /// Checked state is initially on.
        /// </summary>
        Checked = 4,
        /// <summary>
        /// Use a static callback function equal to the guiitem callback function associated with the operation.
        /// This causes (on the C++ side) the static callback function to be loaded with the address of the guiitem callback function (if it exists).
        /// </summary>
        UseCallback = 8,
        /// <summary>
        /// Operation class of this GuiOperation is Beta.
        /// </summary>
        BetaOperation = 16
    }
}
