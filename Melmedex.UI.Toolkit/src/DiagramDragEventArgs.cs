namespace Melmedex.UI.Toolkit {
    ///<summary>
    ///Provides data for drag and drop events.
    ///</summary>
    public class DiagramDragEventArgs {
        private DiagramBlock _diagramBlock;
        private DragEventArgs _dragEventArgs;

        /// <summary>
        /// Initializes a new instance of the DiagramDragEventArgs class.
        /// </summary>
        /// <param name="block">The diagram block receiving the drag event.</param>
        /// <param name="args">The originally raised drag event args.</param>
        public DiagramDragEventArgs(DiagramBlock block, DragEventArgs args) {
            _diagramBlock = block;
            _dragEventArgs = args;
        }

        /// <summary>
        /// Gets the diagram block receiving the drag event.
        /// </summary>
        public DiagramBlock Block {
            get {
                return _diagramBlock;
            }
        }

        /// <summary>
        /// Gets the original drag event arguments.
        /// </summary>
        public DragEventArgs DragEventArgs {
            get {
                return _dragEventArgs;
            }
        }

    }
}
