/*
 * Declares the receiver set through IWebSocket.SetCallbackObject; OnMessage gets incoming messages
 * as MessageEventArgs.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebSocketCallback
    {
        void OnMessage(Melmedex.UI.Toolkit.WebBrowser.MessageEventArgs args);
    }

}
