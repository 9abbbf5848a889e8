using System.Collections.Generic;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.UI
{
    /// <summary>
    /// Indicates which active data is viewed from the UI.
    /// </summary>
    internal sealed class UIContext
    {
        List<DataContainerReference> _containers = new List<DataContainerReference>();

        public UIContext() {}

        internal List<DataContainerReference> Containers
        {
            get { return _containers; }
        }
    }
}
