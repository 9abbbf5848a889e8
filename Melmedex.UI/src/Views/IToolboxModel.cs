using Melmedex.UI.Toolkit;
using System;
using System.Collections.Generic;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Defines the common interface that should be implemented by ViewModels that implement an interface
    /// to be surfaced in a Toolbox-like view.
    /// </summary>
    public interface IToolboxModel
    {
        /// <summary>
        /// Raised by implementing ViewModel when an entry is requesting refresh
        /// </summary>
        event EventHandler RequestedRefresh;
        /// <summary>
        /// Entries to display; Enabled and Visible on each entry decide how it is shown.
        /// </summary>
        IToolboxEntry[] Entries { get; }
        void OnDragDrop(DragEventArgs args, ToolboxView toolboxView);
        /// <summary>
        /// Return true to accept the drag so OnDragDrop follows; false refuses the drop.
        /// </summary>
        bool OnDragEnter(DragEventArgs args, ToolboxView toolboxView);
        void OnEntryDoubleClicked(IToolboxEntry entry, ToolboxView toolboxView);
        /// <summary>
        /// Whether this model currently contributes to the given toolbox view.
        /// </summary>
        bool IsActive( ToolboxView toolboxView);

        /// <summary>
        /// Provides a list of additional columns that will be used in the 
        /// display.
        /// </summary>
        List<string> ColumnLabels { get; }
    }

    /// <summary>
    /// Adds a shutdown hook so a model can save or release state before the toolbox closes.
    /// </summary>
    public interface IToolboxModel2 : IToolboxModel
    {
        /// <summary>
        ///  Called by ToolBoxView when the system is about to shut down
        /// </summary>
        void AboutToShutDown();
    }
}
