using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using IWebElement = Melmedex.UI.Toolkit.Interfaces.WebBrowser.IWebElement;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Represents the different web elements in a web browser
    /// </summary>
    public class WebElement
    {
        private IWebElement _webElement;

        internal WebElement(IWebElement webElement)
        {
            _webElement = webElement;
        }

        /// <summary>
        /// Name of the element
        /// </summary>
        public string Name
        {
            get
            {
                return _webElement.Name;
            }
        }

        /// <summary>
        /// Gets or sets the text enclosed in this element's start and end tags
        /// </summary>
        public string InnerText
        {
            get
            {
                return _webElement.InnerText;
            }
            set
            {
                _webElement.InnerText = value;
            }
        }

        /// <summary>
        /// Gets the geometry of this item relative to its containing frame. 
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return _webElement.Bounds;
            }
        }

        /// <summary>
        /// Gets an indication if this element has the focus. 
        /// </summary>
        public bool Focused
        {
            get
            {
                return _webElement.Focused;
            }
        }

        /// <summary>
        /// Gets the document in which this text element is contained. 
        /// </summary>
        public WebElement Document
        {
            get
            {
                var iElement = _webElement.Document;
                return iElement != null ? new WebElement(iElement) : null;
            }
        }

        /// <summary>
        /// Gets the frame that contains the text element owner document. 
        /// </summary>
        public WebFrame WebFrame
        {
            get
            {
                var iFrame = _webElement.WebFrame;
                return iFrame != null ? new WebFrame(iFrame) : null;
            }
        }

        /// <summary>
        /// Gets the parent element of this element
        /// </summary>
        public WebElement Parent
        {
            get
            {
                var iElement = _webElement.Parent;
                return iElement != null ? new WebElement(iElement) : null;
            }
        }

        /// <summary>
        /// Gets the first child element of this element
        /// </summary>
        public WebElement FirstChild
        {
            get
            {
                var iElement = _webElement.FirstChild;
                return iElement != null ? new WebElement(iElement) : null;
            }
        }

        /// <summary>
        /// Gets the last child element of this element
        /// </summary>
        public WebElement LastChild
        {
            get
            {
                var iElement = _webElement.LastChild;
                return iElement != null ? new WebElement(iElement) : null;
            }
        }

        /// <summary>
        /// Gets the next element that shares this element's parent
        /// </summary>
        public WebElement NextSibling
        {
            get
            {
                var iElement = _webElement.NextSibling;
                return iElement != null ? new WebElement(iElement) : null;
            }
        }

        /// <summary>
        /// Gets the previous element that shares this element's parent
        /// </summary>
        public WebElement PreviousSibling
        {
            get
            {
                var iElement = _webElement.PreviousSibling;
                return iElement != null ? new WebElement(iElement) : null;
            }
        }

        /// <summary>
        /// Gets the names of all the attributes that this element contains
        /// </summary>
        public string[] GetAttributeNames()
        {
            return _webElement.GetAttributeNames();
        }

        /// <summary>
        /// Gets this element's attribute by the specified name
        /// </summary>
        /// <param name="name">Name of the attribute to retrieve</param>
        /// <returns>The attribute value or an empty string if the attribute does not exist</returns>
        public string GetAttribute(string name)
        {
            return _webElement.GetAttribute(name);
        }

        /// <summary>
        /// Sets an attribute value for this element
        /// </summary>
        public void SetAttribute(string name, string value)
        {
            _webElement.SetAttribute(name, value);
        }

        /// <summary>
        /// Finds all elements that match the given selector query
        /// </summary>
        /// <param name="selectorQuery">The CSS selector query string</param>
        /// <returns>The matched elements or an empty array if none exist</returns>
        public WebElement[] Find(string selectorQuery)
        {
            var webElements = _webElement.Find(selectorQuery);
            if (webElements == null)
                return new WebElement[0];

            // Each native element gets a fresh wrapper; an array with no items comes back as an
            // empty array, never null.
            return Array.ConvertAll(webElements, iElement => new WebElement(iElement));
        }

        /// <summary>
        /// Finds the first element that match the given selector query
        /// </summary>
        /// <param name="selectorQuery">The CSS selector query string</param>
        /// <returns>The first matched element or null of none exist</returns>
        public WebElement FindFirst(string selectorQuery)
        {
            var iElement = _webElement.FindFirst(selectorQuery);
            return iElement != null ? new WebElement(iElement) : null;
        }

        /// <summary>
        /// Executes the Javscript with the specified source string on this element object. 
        /// </summary>
        /// <param name="scriptSource">Javascript string to execute</param>
        public void ExecuteJavaScript(string scriptSource)
        {
            _webElement.ExecuteJavaScript(scriptSource);
        }

        /// <summary>
        /// Gets the XML markup of the node's descendants
        /// </summary>
        public string InnerXml
        {
            get
            {
                return _webElement.InnerXml;
            }
        }

        /// <summary>
        /// Places the keyboard focus on this element and scrolls it into view, if necessary. 
        /// </summary>
        public void Focus()
        {
            _webElement.Focus();
        }

        /// <summary>
        /// Renders a rasterized image of this element into the specified graphics instance
        /// </summary>
        public void Render(Graphics graphics)
        {
            // Rectangle.Empty passed as the clip asks for the whole element.
            Render(graphics, Rectangle.Empty);
        }

        /// <summary>
        /// An overloaded method that renders a rasterized image of this element into the graphics instance passed, clipped to the passed in rectangle.
        /// </summary>
        public void Render(Graphics graphics, Rectangle clip)
        {
            _webElement.Render(graphics.InternalObject, clip);
        }

        /// <summary>
        /// Renders this element to the specified file with the passed in format.
        /// </summary>
        public void RenderToFile(string filePath, ImageFormat format)
        {
            // The image is sized to Bounds, so an element with a zero width or height gives an
            // empty image.
            var image = new Image(Bounds.Size);
            var graphics = Graphics.FromImage(image);
            graphics.Antialiasing = true;
            // Nothing is disposed if Render or Save throws.
            Render(graphics);
            image.Save(filePath, format);
            graphics.Dispose();
            image.Dispose();
        }

        /// <summary>
        /// Gets if the specified object is equal to this object
        /// </summary>
        /// <param name="obj">Object to test</param>
        public override bool Equals(object obj)
        {
            // Uses the == operator defined below, so this equality is structural, based on bounds
            // and attributes, not on the native object.
            if (obj is WebElement)
            {
                var other = (WebElement)obj;
                // No GetHashCode override comes with this, so equal elements may hash differently
                // in dictionaries and sets.
                if (this != other) return false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an indication if these elements are equal
        /// </summary>
        public static bool operator ==(WebElement left, WebElement right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            if (left.Bounds != right.Bounds)
            {
                return false;
            }

            var attributes = left.GetAttributeNames();
            var otherAttributes = right.GetAttributeNames();
            // Only the count of names is compared, and the loop checks the left names only;
            // GetAttribute gives an empty string for a name the right element lacks.
            if (attributes.Length != otherAttributes.Length)
            {
                return false;
            }

            foreach (var key in attributes)
            {
                if (left.GetAttribute(key) != right.GetAttribute(key))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns an indication if these elements are not equal
        /// </summary>
        public static bool operator !=(WebElement left, WebElement right)
        {
            return !(left == right);
        }
    }
}
