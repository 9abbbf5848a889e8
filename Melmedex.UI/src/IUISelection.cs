using System.Collections;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI
{
    // For setting a principal selection for a given view.
    [Published(Level = SupportLevel.Extension)]
    public interface IUISelection
    {
        /// <summary>
        /// Enumerates the selected items; Count gives how many there are.
        /// </summary>
        [Published(Level = SupportLevel.Extension)]
        IEnumerator GetEnumerator();
        int Count { get; }
        void Clear();
    }
}
