/*
 * Declares the handler signature for a combo box's finished edit text.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public delegate void ComboBoxEditTextFinalizedEventDelegate(object sender, ComboBoxEditTextFinalizedEventArgs args);
}
