using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to check that  the window can be closed or not.
    /// </summary>
    [Published]
    public delegate void WindowCloseEventDelegate(object sender, WindowCloseEventArgs args);
}
