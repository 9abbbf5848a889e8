namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// A JavaScript alert or confirm; a handler that shows it sets Handled, and for a confirm the answer in Result.
    /// </summary>
    public class WebPageJavaScriptDialogEventArgs : EventArgs
    {
        private string _message;

        public WebPageJavaScriptDialogEventArgs(string message)
        {
            _message = message;
        }

        public string Message
        {
            get { return _message; }
        }

        public bool Result { get; set; }

        public bool Handled { get; set; }
    }
}
