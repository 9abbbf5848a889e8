using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Handler signature for events that pass an ItemDragEventArgs.
    /// </summary>
    [Published]
    public delegate void ItemDragEventDelegate(object sender, ItemDragEventArgs args);
}
