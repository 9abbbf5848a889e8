using System;

namespace Melmedex.UI.Toolkit {
    /// <summary>
    /// Provides data for the Diagram.CopyRequested event.
    /// </summary>
    public class DiagramCopyRequestedEventArgs : EventArgs {
        private IDiagramItem[] _selectedItems;
        private bool _handled;

        /// <summary>
        /// The array is exposed directly, so its contents can be changed by handlers after the
        /// event is raised.
        /// </summary>
        internal DiagramCopyRequestedEventArgs(IDiagramItem[] selectedItems) {
            _selectedItems = selectedItems;
        }

        /// <summary>
        /// Gets the current selection to be copied.
        /// </summary>
        public IDiagramItem[] SelectedItems {
            get {
                return _selectedItems;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the CopyRequested event has been handled.
        /// </summary>
        public bool Handled {
            get {
                return _handled;
            }
            set {
                _handled = value;
            }
        }
    }
}
