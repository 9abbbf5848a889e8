/*
 * Declares the handler signature for a checked list box item's checked event.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public delegate void CheckedListBoxItemCheckedEventDelegate(object sender, CheckedListBoxItemCheckedEventArgs args);
}
