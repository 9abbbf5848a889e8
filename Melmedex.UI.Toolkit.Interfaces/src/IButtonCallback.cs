/*
 * Button event receiver: every IControlCallback event plus OnClick.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IButtonCallback : IControlCallback
    {
        void OnClick(EventArgs args);
    }
}
