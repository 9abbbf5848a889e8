/*
 * Declares the handler signature that receives ScrollableControlScrolledEventArgs from a
 * scrollable control.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public delegate void ScrollableControlScrolledEventDelegate(object sender, ScrollableControlScrolledEventArgs args);
}
