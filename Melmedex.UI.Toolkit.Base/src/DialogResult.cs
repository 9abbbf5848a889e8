using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The button a dialog was closed with.
    /// </summary>
    [Published]
    public enum DialogResult
    {
        [Published]
        None = 0,
        [Published]
        OK = 1,
        /// <summary>
        /// Same as OK.
        /// </summary>
        [Published]
        Ok = OK,
        [Published]
        Cancel = 2,
        [Published]
        Abort = 3,
        [Published]
        Retry = 4,
        [Published]
        Ignore = 5,
        [Published]
        Yes = 6,
        [Published]
        No = 7,
        /// <summary>
        /// A modal dialog that has not been closed yet.
        /// </summary>
        [Published]
        NoResult = -1
    }
}
