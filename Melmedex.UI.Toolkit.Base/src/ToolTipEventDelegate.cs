using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to request a ToolTip to show, with underlying event args
    /// </summary>
    [Published]
    public delegate void ToolTipEventEventDelegate(object sender, ToolTipEventArgs args);
}
