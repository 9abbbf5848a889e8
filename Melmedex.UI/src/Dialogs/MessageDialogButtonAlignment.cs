namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// Determines whether the buttons are displayed in a horizontal or vertical orientation
    /// </summary>
    public enum MessageDialogButtonAlignment
    {
        /// <summary>
        /// Horizontal is 0 and so is the default.
        /// </summary>
        Horizontal,
        Vertical
    }
}
