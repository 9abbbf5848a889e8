/*
 * Wraps an engine-side IWebPage and turns the engine's notifications into .NET events. The
 * constructor stores the wrapper in the engine page's Tag and registers a Callback object. The
 * callback's methods call the matching On methods here, which raise the events to any subscribers.
 * Navigation requests are converted into this namespace's argument type, with the frame wrapped,
 * before being raised. Frames are wrapped anew on each request, and equality compares the wrapped
 * engine page.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Point = Melmedex.UI.Toolkit.Drawing.Point;

namespace Melmedex.UI.Toolkit.WebBrowser
{
  public class WebPage
  {
    #region Public Members
    public event WebPageGeometryChangeRequestedEventDelegate GeometryChangeRequested;
    public event WebPageNavigationRequestedDelagate NavigationRequested;
    public event WebPageJavaScriptDialogEventDelegate JavaScriptAlert;
    public event WebPageJavaScriptDialogEventDelegate JavaScriptConfirm;
    public event WebPageJavaScriptTimeoutEventDelegate JavaScriptTimeout;

    public WebBrowser WebBrowser
    {
      // Recovers the toolkit browser from the engine browser's Tag; the result is null when there
      // is no engine browser or its Tag holds something other than a WebBrowser.
      get { return _webPage.WebBrowser != null ? _webPage.WebBrowser.Tag as WebBrowser : null; }
    }

    public WebFrame MainFrame
    {
      get
      {
        var iWebFrame = _webPage.MainFrame;
        return iWebFrame != null ? new WebFrame(iWebFrame) : null;
      }
    }

    public WebFrame GetFrameAtPoint(Point pt)
    {
      var iWebFrame = _webPage.GetFrameAtPoint(pt);
      return iWebFrame != null ? new WebFrame(iWebFrame) : null;
    }

    /// <summary>
    /// Public, unlike the other raisers, and called directly by Callback; nothing is raised when no
    /// handler is attached.
    /// </summary>
    public void OnGeometryChangeRequested(WebPageGeometryChangeRequestedEventArgs args)
    {
      if(GeometryChangeRequested != null)
        GeometryChangeRequested(this, args);
    }

    protected virtual void OnNavigationRequested(WebPageNavigationRequestedArgs args)
    {
      if(NavigationRequested != null)
        NavigationRequested(this, args);
    }

    protected virtual void OnJavaScriptAlert(WebPageJavaScriptDialogEventArgs args)
    {
      if(JavaScriptAlert != null)
        JavaScriptAlert(this, args);
    }

    protected virtual void OnJavaScriptConfirm(WebPageJavaScriptDialogEventArgs args)
    {
      if(JavaScriptConfirm != null)
        JavaScriptConfirm(this, args);
    }

    protected virtual void OnJavaScriptTimeout(WebPageJavaScriptTimeoutEventArgs args)
    {
      if(JavaScriptTimeout != null)
        JavaScriptTimeout(this, args);
    }

    #endregion

    #region Protected Members
    /// <summary>
    /// Adapter registered with the engine page: each method passes the call on to the owning
    /// WebPage and does nothing if it holds no page.
    /// </summary>
    protected class Callback : IWebPageCallback
    {
      private WebPage _callback;

      internal Callback(WebPage callback)
      {
        _callback = callback;
      }

      public void OnGeometryChangeRequested(WebPageGeometryChangeRequestedEventArgs args)
      {
        if(_callback != null)
          _callback.OnGeometryChangeRequested(args);
      }

      public void OnNavigationRequested(Interfaces.WebBrowser.WebPageNavigationRequestedArgs origArgs)
      {
        if(_callback != null)
        {
          // The engine's arguments are copied into the toolkit type, so subscribers receive a
          // wrapped WebFrame rather than the engine interface.
          var args = new WebPageNavigationRequestedArgs(origArgs);
          _callback.OnNavigationRequested(args);
        }
      }

      public void OnJavaScriptAlert(WebPageJavaScriptDialogEventArgs args)
      {
        if(_callback != null)
          _callback.OnJavaScriptAlert(args);
      }

      public void OnJavaScriptConfirm(WebPageJavaScriptDialogEventArgs args)
      {
        if(_callback != null)
          _callback.OnJavaScriptConfirm(args);
      }

      public void OnJavaScriptTimeout(WebPageJavaScriptTimeoutEventArgs args)
      {
        if(_callback != null)
          _callback.OnJavaScriptTimeout(args);
      }
    }
    #endregion

    #region Internal Members
    /// <summary>
    /// From here on, engine notifications for this page come back through the Callback, and the
    /// page can be found again from the engine object's Tag.
    /// </summary>
    internal WebPage(IWebPage webPage)
    {
      _webPage = webPage;
      _webPage.Tag = this;
      _webPage.SetCallbackObject(new Callback(this));
    }
    #endregion

    #region Private Members
    private IWebPage _webPage;
    #endregion

    /// <summary>
    /// Equal when both wrappers hold the same engine page object.
    /// </summary>
    public override bool Equals(object obj)
    {
      var webPage = obj as WebPage;
      return webPage != null && _webPage == webPage._webPage;
    }

    public static bool operator ==(WebPage x, WebPage y)
    {
      // Casting to object compares references directly instead of re-entering this operator; two
      // nulls are equal, and a single null is not.
      if ((object) x == null && (object) y == null)
        return true;
      if ((object) x == null || (object) y == null)
        return false;

      return x._webPage == y._webPage;
    }

    public static bool operator !=(WebPage x, WebPage y)
    {
      return !(x == y);
    }
  }
}
