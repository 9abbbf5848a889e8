/*
 * Declares a named, disposable channel that sends string messages with Send and passes incoming
 * ones to its registered IWebSocketCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebSocket : System.IDisposable
    {
        void Send(System.String message);

        void SetCallbackObject(IWebSocketCallback obj);
        object Tag { get; set; }
        string Name { get; set; }
    }

}
