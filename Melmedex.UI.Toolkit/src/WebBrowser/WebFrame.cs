/*
 * Wraps an engine-side IWebFrame and passes its name, bounds, scroll state, element queries, hit
 * tests and script execution straight through. Related frames and elements are returned as fresh
 * wrapper objects on every call, so two reads of the same frame give different instances. Equality
 * therefore compares the wrapped engine object rather than the wrappers. Null frames and elements
 * from the engine come back as null, and a null element list becomes an empty array.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Point = Melmedex.UI.Toolkit.Drawing.Point;
using Rectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;
using Size = Melmedex.UI.Toolkit.Drawing.Size;

namespace Melmedex.UI.Toolkit.WebBrowser
{
  public class WebFrame
  {
    #region Public Members
    public string Name
    {
      get { return _webFrame.Name; }
    }

    public Rectangle Bounds
    {
      get { return _webFrame.Bounds; }
    }

    public WebFrame ParentFrame
    {
      get
      {
        // A new wrapper is made on every read, so compare results with == or Equals, not by
        // reference.
        var iWebFrame = _webFrame.ParentFrame;
        return iWebFrame != null ? new WebFrame(iWebFrame) : null;
      }
    }

    public WebFrame[] ChildFrames
    {
      get
      {
        // Builds a new array of new wrappers, one for each engine child frame, in the engine's
        // order.
        var iWebFrames = _webFrame.ChildFrames;
        var webFrames = new WebFrame[iWebFrames.Length];
        for(var i = 0; i < iWebFrames.Length; i++)
          webFrames[i] = new WebFrame(iWebFrames[i]);

        return webFrames;
      }
    }

    public WebElement DocumentElement
    {
      get
      {
        var iWebElement = _webFrame.DocumentElement;
        return iWebElement != null ? new WebElement(iWebElement) : null;
      }
    }

    public Size ContentSize
    {
      get { return _webFrame.ContentSize; }
    }

    public int HorizontalScrollBarValue
    {
      get { return _webFrame.HorizontalScrollBarValue; }
      set { _webFrame.HorizontalScrollBarValue = value; }
    }

    public int VerticalScrollBarValue
    {
      get { return _webFrame.VerticalScrollBarValue; }
      set { _webFrame.VerticalScrollBarValue = value; }
    }

    public int HorizontalScrollBarMaximumValue
    {
      get { return _webFrame.HorizontalScrollBarMaximumValue; }
    }

    public int VerticalScrollBarMaximumValue
    {
      get { return _webFrame.VerticalScrollBarMaximumValue; }
    }

    public Rectangle HorizontalScrollBarBounds
    {
      get { return _webFrame.HorizontalScrollBarBounds; }
    }

    public Rectangle VerticalScrollBarBounds
    {
      get { return _webFrame.VerticalScrollBarBounds; }
    }

    /// <summary>
    /// A scroll bar counts as visible only when its maximum is non-zero; a maximum of 0 reports no
    /// bar.
    /// </summary>
    public bool HorizontalScrollBarVisible
    {
      get { return HorizontalScrollBarMaximumValue != 0; }
    }

    public bool VerticalScrollBarVisible
    {
      get { return VerticalScrollBarMaximumValue != 0; }
    }

    public WebElement[] FindAllElements(string selectorQuery)
    {
      var iWebElements = _webFrame.FindAllElements(selectorQuery);
      // A null result from the engine becomes an empty array, so callers can loop without a null
      // check.
      return iWebElements == null ? new WebElement[]{ } : Array.ConvertAll<Interfaces.WebBrowser.IWebElement, WebElement>(iWebElements, iElement => new WebElement(iElement));
    }

    public WebElement FindFirstElement(string selectorQuery)
    {
      var iWebElement = _webFrame.FindFirstElement(selectorQuery);
      return iWebElement != null ? new WebElement(iWebElement) : null;
    }

    public HitTestResult DoHitTest(Point pt)
    {
      return new HitTestResult(_webFrame.DoHitTest(pt));
    }

    public void ExecuteJavaScript(string scriptSource)
    {
      _webFrame.ExecuteJavaScript(scriptSource);
    }
    #endregion

    #region Internal Members
    /// <summary>
    /// Only code in this assembly can wrap engine frames.
    /// </summary>
    internal WebFrame(Interfaces.WebBrowser.IWebFrame w)
    {
      _webFrame = w;
    }
    #endregion

    #region Private Members
    private Interfaces.WebBrowser.IWebFrame _webFrame;
    #endregion

    /// <summary>
    /// Two wrappers are equal when they hold the same engine frame object.
    /// </summary>
    public override bool Equals(object obj)
    {
      var webFrame = obj as WebFrame;
      return webFrame != null && _webFrame == webFrame._webFrame;
    }

    public static bool operator ==(WebFrame x, WebFrame y)
    {
      // The casts to object keep these null checks from calling this operator again; two nulls are
      // equal, and a single null is not.
      if ((object) x == null && (object) y == null)
        return true;
      if ((object) x == null || (object) y == null)
        return false;

      return x._webFrame == y._webFrame;
    }

    public static bool operator !=(WebFrame x, WebFrame y)
    {
      return !(x == y);
    }
  }
}
