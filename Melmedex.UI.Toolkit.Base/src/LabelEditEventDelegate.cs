using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This delegate is used to indicate that the user is trying to edit a ListView item's label, and that the item label should be edited in place.
    /// </summary>
    [Published]
    public delegate void LabelEditEventDelegate(object sender, LabelEditEventArgs args);
}
