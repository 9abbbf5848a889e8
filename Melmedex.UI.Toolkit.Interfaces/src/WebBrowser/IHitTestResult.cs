namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    /// <summary>
    /// Result of IWebFrame.DoHitTest for one point. It exposes the element found, its link ancestor
    /// and its bounds.
    /// </summary>
    public interface IHitTestResult
    {
        /// <summary>
        /// Gets the DOM Element at the given HitTest Position. 
        /// </summary>
        /// <value>
        /// The element.
        /// </value>
        IWebElement Element { get; }

        /// <summary>
        /// Gets the first anchor element ancestor of the Element. 
        /// </summary>
        /// <value>
        /// The link element.
        /// </value>
        IWebElement LinkElement { get; }

        /// <summary>
        /// Gets the bounding rectangle of the Element.
        /// </summary>
        /// <value>
        /// The bounding rectangle.
        /// </value>
        Melmedex.UI.Toolkit.Drawing.Rectangle BoundingRectangle { get; }
    }

}
