namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// A message received on a web socket.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        private string _message;

        public MessageEventArgs(string message)
        {
            _message = message;
        }

        public string Message
        {
            get { return _message; }
        }
    }
}
