/*
 * Declares the handler signature for scroll bar scroll events.
 */
namespace Melmedex.UI.Toolkit
{
    public delegate void ScrollBarScrollEventDelegate(object sender, ScrollBarScrollEventArgs args);
}
