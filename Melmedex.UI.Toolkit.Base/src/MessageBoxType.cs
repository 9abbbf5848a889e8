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
        Error = 13,
        /// <summary>
        /// The message box shows the message with no particular kind; backends show it as info.
        /// </summary>
        [Published]
        Extended = 14,
        // Other names callers use for Info.
        [Published] Information = Info,
        [Published] OK = Info
    }
}
