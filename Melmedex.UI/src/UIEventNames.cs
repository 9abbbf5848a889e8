namespace Melmedex.UI
{
    /// <summary>
    /// Name constants for commonly used UI event names.
    /// </summary>
    public static class EventNames
    {
        /// <summary>
        /// A defined name for views switching - is being deprecated, never intended to be part of a public API.
        /// </summary>
        public const string ActiveViewChanged = "Active View Changed";

        /// <summary>
        /// For view model publications. Occurs when a view's visual information needs to be redrawn.
        /// </summary>
        public const string ViewRefreshed = "View Refreshed";

        /// <summary>
        /// For view model publications. Occurs when a view's coordinate map has been changed.
        /// [So don't confuse this type of refresh with the ViewRefreshed just defined.  THis one
        /// is about being able to adjust the topology mapping of screenpixels to real space.
        /// Whereas the ViewRefreshed is about the validity of the image being shown on the screen]
        /// </summary>
        public const string ViewCoordinateMapChanged = "View Coordinate Map Changed";

        /// <summary>
        /// For view model publications. Occurs when a gui operation finishes.
        /// </summary>
        public const string End = "End";

        /// <summary>
        /// For view model publications. Occurs when a new gui operation begins.
        /// </summary>
        public const string Start = "Start";

        /// <summary>
        /// For view model publications.  Occurs when view has been installed as active.
        /// </summary>
        public const string SelectionChanged = "Selection Changed";

        /// <summary>
        /// For view model publications.  Occurs when a new transient selection has been set.
        /// </summary>
        public const string TransientSelectionChanged = "Transient Selection Changed";

        /// <summary>
        /// For view model publications.  Occurs when a transient selection has been cleared.
        /// </summary>
        public const string TransientSelectionCleared = "Transient Selection Cleared";

        /// <summary>
        /// For view model publications. Occurs when a context menu is shown.
        /// </summary>
        public const string ContextMenuShown = "Context Menu Shown";

        /// <summary>
        /// For view model publications. Occurs when a context menu closes.
        /// </summary>
        public const string ContextMenuClosed = "Context Menu Closed";

        /// <summary>
        /// For Image cache. Occurs when the system cannot load an image from the supplied source.
        /// </summary>
        public const string ImageLoadFailure = "ImageLoadFailure";

        /// <summary>
        /// For table event publications. A table update has been initiated on a tabular data view 
        /// with a table view mirroring it.
        /// </summary>
        public const string TableUpdate = "TableUpdate";

        /// <summary>
        /// For Model event publications. Indicates that a tabular data view's underlying data model
        /// has just completed it's update via a call to UpdateData().
        /// </summary>
        public const string ModelUpdate = "ModelUpdate";

        /// <summary>
        /// For table event publications. Indicates that the underlying data model has
        /// been updated (by user or code) at a specific cell location.
        /// </summary>
        public const string TableCellChange = "TableCellChanged";

        /// <summary>
        /// For table event publications. Indicates that the underlying data model has
        /// been updated (by user or code) with a row having been deleted.
        /// </summary>
        public const string TableRowDelete = "TableRowDelete";

        /// <summary>
        /// For table event publications. Indicates that the underlying data model has
        /// been updated (by user or code) with a column having been deleted.
        /// </summary>
        public const string TableColumnDelete = "TableColumnDelete";

        /// <summary>
        /// For table event publications. Indicates that the underlying data model has
        /// been updated (by user or code) with a row having been add just above the
        /// indicated row specified in the basic cell event args.
        /// </summary>
        public const string TableRowAdded = "TableRowAdded";

        /// <summary>
        /// For table event publications. Indicates that the underlying data model has
        /// been updated (by user or code) with a column having been added just to the
        /// left of the indicated column in the basic cell event args.
        /// </summary>
        public const string TableColumnAdd = "TableColumnAdd";

        /// <summary>
        /// For table event publications. Indicates that the sort settings that were applied
        /// to the tablemodel are no longer valid.
        /// </summary>
        public const string TableSortInvalid = "TableSortInvalid";

        /// <summary>
        /// For table event publications. Indicates that the filter settings that were applied to the
        /// tablemodel have been altered.
        /// </summary>
        public const string TableFilterChange = "TableFilterChange";

        /// <summary>
        /// For view model publications. Occurs when the view model's data label is changed.
        /// </summary>
        public const string TableModelLabelChange = "TableModelLabelChange";

        /// <summary>
        /// For view model publications. Occurs when the view model's data label is changed.
        /// </summary>
        public const string ViewModelLabelChange = "ViewModelLabelChange";

        /// <summary>
        /// Name value ends in "Changed" while the constant ends in "Change"; subscribers must match
        /// the string value.
        /// </summary>
        public const string ViewModelUIStatusChange = "ViewModelUIStatusChanged";

        /// <summary>
        /// Event fires just before main UI is going to be disposed on application exit
        /// </summary>
        public const string ApplicationAboutToExit = "ApplicationAboutToExit";

        /// <summary>
        /// Message from ProductionUIAgent that URL is in somewhat invalid format
        /// </summary>
        public const string UrlFailure = "URL Failure";

        /// <summary>
        /// Message from abstract layer that a project replace operation has cancelled due to user interaction
        /// </summary>
        public const string ProjectOperationFailed = "ProjectOperationFailed";

        /// <summary>
        /// Message from abstract layer that an unarchive operation has cancelled due to user interaction
        /// </summary>
        public const string UnarchiveOperationInterrupted = "UnarchiveOperationInterrupted";

        /// <summary>
        /// Message from abstract layer that an open operation has cancelled due to user interaction
        /// </summary>
        public const string OpenOperationInterrupted = "OpenOperationInterrupted";

        /// <summary>
        /// Message from GARDETRO layer that tells application that project needs to be saved
        /// </summary>
        public const string ProjectSaveRequested = "ProjectSaveRequestedFromUI";

        /// <summary>
        /// Message from GARDETRO layer that tells application we need to do save as
        /// </summary>
        public const string ProjectSaveAsRequested = "ProjectSaveAsRequested";

        /// <summary>
        /// Event fires after SaveAs is successfully done
        /// </summary>
        public const string ProjectSaveAsCompleted = "ProjectSaveAsCompleted";

        /// <summary>
        /// Event fires when project is successfully opened and has unsaved modifications
        /// </summary>
        public const string ProjectModificationNotSaved = "ProjectModificationNotSaved";

        /// <summary>
        /// Message from abstract layer that user does not have write access to this project
        /// </summary>
        public const string ProjectLockReadOnlyError = "ProjectLockReadOnlyError";

        /// <summary>
        /// Disable automated popups for unattended execution
        /// </summary>
        public const string SuppressPopupMessages = "SuppressPopupMessages";

        /// <summary>
        /// Restore automated popups from initial state
        /// </summary>
        public const string RestorePopupMessages = "RestorePopupMessages";

        /// <summary>
        ///  This fires when GuiOperationStateLock is constructed and destructed (entering, leaving busy)
        /// </summary>
        public const string BusyStateChange = "BusyStateChange";

        /// <summary>
        /// This event will be raised to specific event publisher with context when tab context is created. 
        /// </summary>
        public const string TabContextCreated = "TabContextCreated";

        /// <summary>
        /// This event will be raised to specific event publisher with context which will be closed.
        /// </summary>
        public const string TabContextAboutToClose = "TabContextClolsed";

        /// <summary>
        /// This event will be raised to specific event publisher with new context when active tab context is changed.
        /// </summary>
        public const string ActiveTabContextChanged = "TabContextChanged";

        /// <summary>
        /// This event will be raised to specific event publisher with latest active layout 
        /// when the active layout is about to change.
        /// </summary>
        public const string ActiveLayoutAboutToChange = "LayoutAboutToChange";

        /// <summary>
        /// This event will be raised to specific event publisher with new layout 
        /// when the active layout has changed.
        /// </summary>
        public const string ActiveLayoutChanged = "LayoutChanged";

        /// <summary>
        /// This event will be raised to the  event publisher with command id in the GuiOperationContext properties 
        /// after an asynchronous command has been completed.
        /// </summary>
        public const string CommandAsyncCompleted = "CommandAsyncCompleted";

        /// <summary>
        /// Fires after workspace has been created and added to the UIManager workspace list
        /// </summary>
        public const string WorkspaceCreated = "WorkspaceCreated";

        /// <summary>
        /// Fires before workspace has been closed and queued for deletion
        /// </summary>
        public const string WorkspaceAboutToClose = "WorkspaceAboutToClose";

        /// <summary>
        /// Fires when the lock on the Gui Operation is released and new gui operations are now enabled
        /// </summary>
        public const string GuiOperationStateLockChanged = "GuiOperationStateLockChanged";
    }

    /// <summary>
    /// Topic Names for UI events.
    /// </summary>
    public static class EventTopics
    {
        /// <summary>
        /// Defines an event topic for View events.
        /// </summary>
        public const string View = "VIEW";

        /// <summary>
        /// Defines an event topic for GuiTransaction events.
        /// </summary>
        public const string GuiTransaction = "GuiTransaction";

        /// <summary>
        /// Defines an event topic for Selection events.
        /// </summary>
        public const string Selection = "SELECTION";

        /// <summary>
        /// Defines an event topic for Transient Selection events.
        /// </summary>
        public const string TransientSelection = "Transient Selection";

        /// <summary>
        /// Defines an event topic for Context Menu events.
        /// </summary>
        public const string ContextMenu = "ContextMenu";

        /// <summary>
        /// Defines an event topic for Table events.
        /// </summary>
        public const string Table = "Table";

        /// <summary>
        /// Defines an event topic for Model events.
        /// </summary>
        public const string Model = "Model";

        /// <summary>
        /// Defines an event topic for Project events.
        /// </summary>
        public const string Project = "Project";

        /// <summary>
        ///  Defines an event topic for Message Control events.
        /// </summary>
        public const string MessageControl = "MessageControl";

        /// <summary>
        /// Defines an event topic for Workspace events
        /// </summary>
        public const string Workspace = "Workspace";
    }
}
