/*
 * Dialog event receiver that adds shown, before-close, closed, activated and deactivated events.
 * Only OnBeforeClose carries data, as WindowCloseEventArgs.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IDialogCallback : IControlCallback
    {
        void OnShown(EventArgs args);

        void OnBeforeClose(WindowCloseEventArgs args);

        void OnClosed(EventArgs args);

        void OnActivated(EventArgs args);

        void OnDeactivated(EventArgs args);
    }
}
