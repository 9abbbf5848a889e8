using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The state of a check box or checkable item.
    /// </summary>
    [Published]
    public enum CheckState
    {
        [Published]
        Unchecked = 0,
        [Published]
        Indeterminate = 1,
        [Published]
        Checked = 2
    }
}
