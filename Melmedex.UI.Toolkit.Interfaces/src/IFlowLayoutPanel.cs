/*
 * Panel that arranges children along a FlowDirection. Children go in through addControl, and
 * events go to an IFlowLayoutPanelCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IFlowLayoutPanel : IControl, System.IDisposable, ITag
    {
        FlowDirection FlowDirection
        {
            get;
            set;
        }

        void addControl(IControl ctrl);

        void SetCallbackObject(IFlowLayoutPanelCallback obj);
    }
}
