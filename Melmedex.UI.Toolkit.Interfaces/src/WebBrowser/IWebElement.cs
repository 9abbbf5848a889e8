/*
 * Declares a DOM element node. Attributes are read and written by name, descendants are found by
 * selector query, and the tree is walked through Parent, FirstChild, LastChild and the sibling
 * links. Document and WebFrame lead to the owning document and frame.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IWebElement
    {
        //Methods
        System.String GetAttribute(System.String name);
        void SetAttribute(System.String name, System.String value);
        System.String[] GetAttributeNames();
        /// <summary>
        /// Find returns an array of matches and FindFirst returns a single element; both take a
        /// selector query string.
        /// </summary>
        IWebElement[] Find(System.String selectorQuery);
        IWebElement FindFirst(System.String selectorQuery);
        void ExecuteJavaScript(System.String scriptSource);
        void Focus();
        /// <summary>
        /// Render paints the element onto a caller-supplied IGraphics within the clip rectangle, so
        /// an element can be drawn into an image obtained through IGraphics.FromImage.
        /// </summary>
        void Render(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics graphics, Melmedex.UI.Toolkit.Drawing.Rectangle clip);

        //Properties
        System.String Name
        {
            get;
        }
        System.String InnerText
        {
            get;
            set;
        }
        Melmedex.UI.Toolkit.Drawing.Rectangle Bounds
        {
            get;
        }
        bool Focused
        {
            get;
        }
        IWebElement Document
        {
            get;
        }
        IWebFrame WebFrame
        {
            get;
        }
        IWebElement Parent
        {
            get;
        }
        IWebElement FirstChild
        {
            get;
        }
        IWebElement LastChild
        {
            get;
        }
        IWebElement NextSibling
        {
            get;
        }
        IWebElement PreviousSibling
        {
            get;
        }
        System.String InnerXml
        {
            get;
        }
    }
}
