/*
 * Carries the target URL, the frame and the kind of a requested navigation to NavigationRequested
 * subscribers. A Uri is stored in its string form. The internal overload converts engine
 * arguments, wrapping a non-null engine frame and leaving a null one null.
 */
using System;

namespace Melmedex.UI.Toolkit.WebBrowser
{
  public class WebPageNavigationRequestedArgs : EventArgs
  {
    string _url;
    WebFrame _frame;
    NavigationType _type;
    private bool _cancel;

    public WebPageNavigationRequestedArgs( string url, WebFrame frame, NavigationType type )
    {
      _url = url;
      _frame = frame;
      _type = type;
    }

    public WebPageNavigationRequestedArgs(Uri url, WebFrame frame, NavigationType type)
    {
      // The Uri must not be null, because ToString is called on it.
      _url = url.ToString();
      _frame = frame;
      _type = type;
    }

    internal WebPageNavigationRequestedArgs(Interfaces.WebBrowser.WebPageNavigationRequestedArgs origArgs) :
      this(origArgs.Url, origArgs.WebFrame != null ? new WebFrame(origArgs.WebFrame) : null, origArgs.NavigationType )
    {
    }

    public string Url
    {
      get { return _url; }
    }

    public WebFrame WebFrame
    {
      get { return _frame; }
    }

    public NavigationType NavigationType
    {
      get { return _type; }
    }
  }
}
