using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// This interface is used to support GUI operation associations between a View and a GUI operation
    /// </summary>
    interface IAssociatedGuiOperations
    {
        /// <summary>
        /// Associations between a view and the GUI operation types shown on its toolbar and context
        /// menu.
        /// </summary>
        bool Visible { get; }
        IEnumerable<Type> OperationsOnToolbar { get; }
        IEnumerable<Type> OperationsOnContextMenu { get; }
    }
}
