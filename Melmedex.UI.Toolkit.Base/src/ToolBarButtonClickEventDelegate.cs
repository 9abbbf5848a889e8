using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used by ToolBar button clicked event.
    /// </summary>
    [Published]
    public delegate void ToolBarButtonClickEventDelegate(object sender, ToolBarButtonClickEventArgs args);
}
