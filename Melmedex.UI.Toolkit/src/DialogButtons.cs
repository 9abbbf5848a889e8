namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The set of buttons displayed in a dialog.
    /// </summary>
    public enum DialogButtons
    {
        /// <summary>
        /// OK is member 0 and so the default for an unassigned value.
        /// </summary>
        OK,
        OKCancel,
        OKCancelApply,
        YesNoCancel,
        YesNo,
        Close
    }
}
