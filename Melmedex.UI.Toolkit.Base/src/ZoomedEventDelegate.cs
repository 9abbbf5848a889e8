using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate a change in the zoom.
    /// </summary>
    [Published]
    public delegate void ZoomedEventDelegate(object sender, ZoomedEventArgs args);
}
