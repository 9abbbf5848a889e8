using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Represents the result of a hit test
    /// </summary>
    public class HitTestResult
    {
        private IHitTestResult _result;

        internal HitTestResult(IHitTestResult result)
        {
            _result = result;
        }
 
        /// <summary>
        /// Gets the web element that was directly clicked on. 
        /// </summary>
        public WebElement Element
        {
            get
            {
                // A result with no native object acts as a hit on nothing: null elements and an
                // empty rectangle.
                if (_result == null) return null;
                var iElement = _result.Element;
                // Every read builds a new wrapper, so use == to compare elements, not
                // ReferenceEquals.
                return iElement != null ? new WebElement(iElement) : null;
            }
        }
        
        /// <summary>
        /// Gets the web element below the cursor that is a link. 
        /// </summary>
        /// <remarks>If the web element that was clicked is already 
        /// a link then this will be the same as Element.</remarks> 
        public WebElement LinkElement
        {
            get
            {
                if (_result == null) return null;
                var iElement = _result.LinkElement;
                return iElement != null ? new WebElement(iElement) : null;
            }
        }

        /// <summary>
        /// Gets a rectangle that encloses the web element that 
        /// was clicked, in the coordinate system of the web view
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                if (_result == null) return Rectangle.Empty;
                return _result.BoundingRectangle;
            }
        }
    }
}
