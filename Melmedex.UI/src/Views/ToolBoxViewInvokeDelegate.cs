/*
 * Callback signature that receives a toolbox entry together with a ToolboxView.
 */
namespace Melmedex.UI.Views
{
    public delegate void ToolboxEntryInvokeDelegate(IToolboxEntry entry, ToolboxView view);
}
