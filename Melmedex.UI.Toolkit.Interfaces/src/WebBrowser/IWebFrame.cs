/*
 * Declares one frame of a loaded page. Frames are linked into a tree through ParentFrame and
 * ChildFrames, and each frame offers element lookup by selector, script execution, hit testing and
 * scroll state.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebFrame
    {
        //Methods
        IWebElement[] FindAllElements(System.String selectorQuery);
        IWebElement FindFirstElement(System.String selectorQuery);
        /// <summary>
        /// DoHitTest maps a point to an IHitTestResult, which gives the element at that point, its
        /// enclosing link element and the element's bounding rectangle.
        /// </summary>
        IHitTestResult DoHitTest(Melmedex.UI.Toolkit.Drawing.Point pt);
        void ExecuteJavaScript(System.String scriptSource);

        //Properties
        System.String Name
        {
            get;
        }
        Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
        {
            get;
        }
        IWebFrame ParentFrame
        {
            get;
        }
        IWebFrame[] ChildFrames
        {
            get;
        }
        IWebElement DocumentElement
        {
            get;
        }
        Melmedex.UI.Toolkit.Drawing.Size ContentSize
        {
            get;
        }
        /// <summary>
        /// Each settable scroll value has a read-only maximum beside it, along with the on-screen
        /// bounds of the matching scroll bar.
        /// </summary>
        int HorizontalScrollBarValue
        {
            get;
            set;
        }
        int VerticalScrollBarValue
        {
            get;
            set;
        }
        int HorizontalScrollBarMaximumValue
        {
            get;
        }
        int VerticalScrollBarMaximumValue
        {
            get;
        }
        Melmedex.UI.Toolkit.Drawing.Rectangle HorizontalScrollBarBounds
        {
            get;
        }
        Melmedex.UI.Toolkit.Drawing.Rectangle VerticalScrollBarBounds
        {
            get;
        }
    }
}
