/*
 * Declares the page shown in a browser. It links back to its IWebBrowser, exposes the MainFrame,
 * finds the frame under a point, and reports page events through a registered IWebPageCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebPage
    {
        //Methods
        IWebFrame GetFrameAtPoint(Melmedex.UI.Toolkit.Drawing.Point pt);
        void SetCallbackObject(IWebPageCallback obj);

        //Properties
        object Tag
        {
            get;
            set;
        }
        IWebBrowser WebBrowser
        {
            get;
        }
        IWebFrame MainFrame
        {
            get;
        }
        bool ObjectCacheEnabled
        {
            get;
            set;
        }
    }
}
