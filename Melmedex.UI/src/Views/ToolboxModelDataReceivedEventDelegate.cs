/*
 * Event handler signature taking a sender object and ToolboxModelDataReceivedEventArgs.
 */
namespace Melmedex.UI.Views
{
    public delegate void ToolboxModelDataReceivedEventDelegate(object sender, ToolboxModelDataReceivedEventArgs args);
}
