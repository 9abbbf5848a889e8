using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate a change in the value of a ScrollBar.
    /// </summary>
    [Published]
    public delegate void ScrollBarValueChangedEventDelegate(object sender, ScrollBarValueChangedEventArgs args);
}
