namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    
    /// <summary>
    /// Event handler to handle the "SystemFileDeleted" event. 
    /// </summary>
    internal class SystemFileDeletedHandler : FileViewEventHandlerBase
    {
        /// <summary>
        /// Creates an instance of a SystemFileDeletedHandler.
        /// </summary>
        /// <param name="model">the files table model</param>
        public SystemFileDeletedHandler(FilesTableModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Verifies if this already has a matching.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the exact, case-sensitive "SystemFileDeleted" name on the "File" topic.
            return (eventInfo.Topic == "File"
                    && eventInfo.Name.Equals("SystemFileDeleted"));
        }

        /// <summary>
        /// Process the deleted system file event.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override void Receive(IEvent eventInfo)
        {
            // "FullPath" is cast directly, so a non-string value throws and a missing value passes
            // null to the model.
            Model.HandleDeletedSystemFile((string)eventInfo.GetData("FullPath"));
        }
    }
}
