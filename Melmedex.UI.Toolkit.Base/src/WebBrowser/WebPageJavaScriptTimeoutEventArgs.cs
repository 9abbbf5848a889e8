namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// A script has run too long; a handler sets StopJavaScriptExecution to stop it.
    /// </summary>
    public class WebPageJavaScriptTimeoutEventArgs : EventArgs
    {
        public bool StopJavaScriptExecution { get; set; }
    }
}
