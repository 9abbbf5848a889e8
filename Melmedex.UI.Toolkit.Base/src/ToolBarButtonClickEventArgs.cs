/*
 * Event data for a toolbar button click; it carries no values.
 */
namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ToolBarButtonClickEventArgs : EventArgs
    {
        public ToolBarButtonClickEventArgs()
        {}
    }
}
