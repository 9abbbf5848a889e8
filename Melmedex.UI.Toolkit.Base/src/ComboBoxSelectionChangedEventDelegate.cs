/*
 * Declares the handler signature for a combo box's selection change event.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public delegate void ComboBoxSelectionChangedEventDelegate(object sender, ComboBoxSelectionChangedEventArgs args);
}
