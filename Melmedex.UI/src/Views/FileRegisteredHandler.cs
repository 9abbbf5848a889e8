namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    
    /// <summary>
    /// Event handler to handle the "FilesRegistered" event. 
    /// </summary>
    internal class FileRegisteredHandler : FileViewEventHandlerBase
    {
        /// <summary>
        /// Creates an instance of a FileRegisteredHandler.
        /// </summary>
        /// <param name="model">the files table model</param>
        public FileRegisteredHandler(FilesTableModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Verifies if this already has a matching.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>       
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the "File" topic with the exact, case-sensitive name "FilesRegistered";
            // any other topic or spelling is left to other handlers.
            return (eventInfo.Topic == "File" 
                && eventInfo.Name.Equals("FilesRegistered"));
        }

        /// <summary>
        /// Process the file register event.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override void Receive(IEvent eventInfo)
        {
            // HandleSingleFileEvent, from the base class, passes the event to the model's
            // registered-file handler, which updates the file table view.
            HandleSingleFileEvent(eventInfo, Model.HandleRegisteredFile);
        }
    }
}
