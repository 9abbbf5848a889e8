namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Codes that can be returned from a dialog execution.
    /// </summary>
    public enum QtDialogCode
    {
        /// <summary>
        /// Corresponds to the Cancel button of a dialog box.
        /// </summary>
        Rejected = 0,
        /// <summary>
        /// Corresponds to the OK button of a dialog box.
        /// </summary>
        Accepted = 1,
    }
}
