using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature for events that pass a GridCellItemChangedEventArgs.
    /// </summary>
    [Published]
    public delegate void GridCellItemChangedDelegate(object sender, GridCellItemChangedEventArgs args);
}
