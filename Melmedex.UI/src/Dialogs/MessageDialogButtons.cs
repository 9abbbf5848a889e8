namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// Describes which buttons are displayed in a message dialog.
    /// </summary>
    public enum MessageDialogButtons
    {
        /// <summary>
        /// Displays only an OK button.
        /// </summary>
        OK,

        /// <summary>
        /// Displays OK and Cancel buttons.
        /// </summary>
        OKCancel,

        /// <summary>
        /// Displays Abort, Retry, and Ignore buttons.
        /// </summary>
        AbortRetryIgnore,

        /// <summary>
        /// Displays Yes, No, and Cancel buttons.
        /// </summary>
        YesNoCancel,

        /// <summary>
        /// Displays Yes and No buttons
        /// </summary>
        YesNo,

        /// <summary>
        /// Displays Retry and Cancel buttons.
        /// </summary>
        RetryCancel,

        /// <summary>
        /// Displays OK and Abort buttons.
        /// </summary>
        OKAbort,

        /// <summary>
        /// Displays Yes, No, and Abort buttons.
        /// </summary>
        YesNoAbort,

        /// <summary>
        /// Displays OK, Cancel, and Abort buttons.
        /// </summary>
        OKCancelAbort,

        /// <summary>
        /// Displays Yes, No, Cancel, and Abort buttons.
        /// </summary>
        YesNoCancelAbort,

        /// <summary>
        /// Displays Continue and Cancel buttons.
        /// </summary>
        ContinueCancel
    }
}
