namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines the icon to display in the tool tip. Corresponds to System.Windows.Forms.ToolTipIcon .NET class.
    /// </summary>
    public enum SystemTrayBalloonTipIcon
    {
        /// <summary>
        /// No icon is displayed in the tip.
        /// </summary>
        None = 0,
        /// <summary>
        /// An information icon is displayed in the tip.
        /// </summary>
        Info = 1,
        /// <summary>
        /// A warning icon is displayed in the tip.
        /// </summary>
        Warning = 2,
        /// <summary>
        /// An error icon is displayed in the tip.
        /// </summary>
        Error = 3
    }
}
