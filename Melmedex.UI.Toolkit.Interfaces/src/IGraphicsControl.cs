/*
 * User control that takes delegates of the GraphicsControlEvents types, each through its own
 * setter. The delegates cover registering and unregistering a control, refreshing a control image
 * and refreshing z-order. A separate flag is set through setNoGraphicsOnPaint.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGraphicsControl : IUserControl, IControl, System.IDisposable, ITag
    {
        void SetRegisterControlEventHandler(GraphicsControlEvents.RegisterControl del);

        void SetUnregisterControlEventHandler(GraphicsControlEvents.UnregisterControl del);

        void SetRefreshControlImageEventHandler(GraphicsControlEvents.RefreshControlImage del);

        void SetRefreshZOrderEventHandler(GraphicsControlEvents.RefreshZOrder del);

        void setNoGraphicsOnPaint(bool noGraphicsOnPaint);
    }
}
