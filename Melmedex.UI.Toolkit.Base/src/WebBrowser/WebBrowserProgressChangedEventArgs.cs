namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// The load progress of a web browser, in percent.
    /// </summary>
    public class WebBrowserProgressChangedEventArgs : EventArgs
    {
        private int _progress;

        public WebBrowserProgressChangedEventArgs(int progress)
        {
            _progress = progress;
        }

        public int Progress
        {
            get { return _progress; }
        }
    }
}
