using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies constants defining which type of dialog box should be displayed.
    /// </summary>
    [Published]
    public enum MessageBoxType
    {
        /// <summary>
        /// The message box should display infos.
        /// </summary>
        [Published]
        Info = 10,
        /// <summary>
        /// The message box should display warnings.
        /// </summary>
        [Published]
        Warning = 11,
        /// <summary>
        /// The message box should display questions.
        /// </summary>
        [Published]
        Question = 12,
        /// <summary>
        /// The message box should display errors.
        /// </summary>
        [Published]
        Error = 13
    }
}
