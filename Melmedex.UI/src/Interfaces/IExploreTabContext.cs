#region Using Directives

using System.Collections.Generic;
using Toolkit = Melmedex.UI.Toolkit;
#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// This is used to provide context information such as the data object backing this context
    /// and the label for a particular tab context.
    /// </summary>
    public interface IExploreTabContext
    {
        /// <summary>
        /// Gets the underlying object that this context represents.
        /// </summary>
        /// <value>The source object that defines this tab context.</value>
        object Source { get; }

        /// <summary>
        /// Gets the name of the tab context.
        /// </summary>
        /// <value>The name of a tab context.</value>
        string Name { get; }

        /// <summary>
        /// Gets the label (usually seen on the tab) of the tab context.
        /// </summary>
        /// <value>The label of a tab context.</value>
        string Label { get; }

        /// <summary>
        /// Gets the tooltip that is displayed when hovering over the tab context.
        /// </summary>
        /// <value>The tooltip for a tab context.</value>
        string Tooltip { get; }

        /// <summary>
        /// Gets the icon displayed on the tab context while in HorizontalTab mode.
        /// </summary>
        /// <value>The icon for a tab context.</value>
        Toolkit.Image Icon { get; }

        /// <summary>
        /// Gets a generic collection of data that has been registered with this particular tab context.
        /// </summary>
        /// <value>A generic collection of data.</value>
        IDictionary<string, object> Data { get; }
    }
}
