using Melmedex.UI.Toolkit.InPlaceEditing;

namespace Melmedex.UI.Toolkit {
    /// <summary>
    /// Adapts the base EditEngine class to the needs of diagram blocks.
    /// </summary>
    public class DiagramEditEngine : EditEngine {
        private IDiagramEditableItem _host;

        /// <summary>
        /// Initializes a new instance of the DiagramEditEngine class with the specified values.
        /// <param name="host">The hosting item.</param>
        /// <param name="type">The EditorType of the editor hosted by this instance.</param>
        /// </summary>
        public DiagramEditEngine(IDiagramEditableItem host, EditorType type) : base(host, type) {
            _host = host;
        }

        /// <summary>
        /// Called by the base class when editing begins.
        /// </summary>
        /// <param name="reason">Indicates the reason editing begins.</param>
        /// <param name="value">The value to edit.</param>
        /// <param name="cancel">Indicates whether editing should be canceled.</param>
        protected override void OnBeginEdit(BeginEditReason reason, ref object value, out bool cancel) {
            // Only one item may be edited at a time, so any edit already running is ended before
            // this one starts.
            if(_host.ParentDiagram.IsItemBeingEdited)
                _host.ParentDiagram.ItemBeingEdited.EndEdit();
                
            // The value is passed as null here, so handlers of the begin event cannot read the
            // value being edited from these arguments.
            DiagramItemEditEventArgs args = new DiagramItemEditEventArgs(_host, null);
            _host.ParentDiagram.ProcessBeginItemEdit(args);
            // A handler setting CancelEdit stops editing from starting.
            cancel = args.CancelEdit;
        }

        /// <summary>
        /// Called by the base class when editing ends.
        /// </summary>
        /// <param name="userCancelled">Whether the user cancelled the edit.</param>
        /// <param name="reason">Indicates the reason editing ends.</param>
        /// <param name="value">The value to edit.</param>
        /// <param name="cancel">Indicates whether editing should be canceled.</param>
        protected override void OnAfterEdit(bool userCancelled, EndEditReason reason, ref object value, out bool cancel) {
            DiagramItemEditEventArgs args = new DiagramItemEditEventArgs(_host, value);
            // A user cancel starts the args as cancelled, but handlers may clear or set it again.
            args.CancelEdit = userCancelled;
            _host.ParentDiagram.ProcessAfterItemEdit(args);
            // Handlers may replace the value, and the replaced value is what the base engine
            // receives.
            value = args.Value;
            cancel = args.CancelEdit;
        }
    }
}
