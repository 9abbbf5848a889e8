/*
 * Declares the handler signature for a data object invoke event.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public delegate void DataObjectInvokeEventDelegate(object sender, DataObjectInvokeEventArgs args);
}
