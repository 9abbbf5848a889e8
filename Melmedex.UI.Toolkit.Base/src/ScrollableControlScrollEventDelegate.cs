/*
 * Declares the handler signature that receives ScrollableControlScrollEventArgs from a scrollable
 * control.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public delegate void ScrollableControlScrollEventDelegate(object sender, ScrollableControlScrollEventArgs args);
}
