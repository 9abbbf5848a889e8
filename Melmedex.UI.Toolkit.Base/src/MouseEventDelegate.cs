using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used for mouse press and mouse move events.
    /// </summary>
    [Published]
    public delegate void MouseEventDelegate(object sender, MouseEventArgs args);
}
