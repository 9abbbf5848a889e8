namespace Melmedex.UI.Toolkit.FlowControl
{
    /// <summary>
    /// This enumeration enumerates the various block types that are possible 
    /// within a FlowControl.
    /// </summary>
    public enum BlockType
    {
        /// <summary>
        /// Rectangle is member 0 and so the default block type.
        /// </summary>
        Rectangle,
        RoundedRectangle,
        Rhomboid,
        Rhombus
    }
}
