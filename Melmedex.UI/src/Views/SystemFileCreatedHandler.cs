namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    
    /// <summary>
    /// Event handler to handle the "SystemFileCreated" event. 
    /// </summary>
    internal class SystemFileCreatedHandler : FileViewEventHandlerBase
    {
        /// <summary>
        /// Creates an instance of a SystemFileCreatedHandler.
        /// </summary>
        /// <param name="model">the files table model</param>
        public SystemFileCreatedHandler(FilesTableModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Verifies if this already has a matching.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the exact, case-sensitive "SystemFileCreated" name on the "File" topic.
            return (eventInfo.Topic == "File"
                    && eventInfo.Name.Equals("SystemFileCreated"));
        }

        /// <summary>
        /// Process the created system file event.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override void Receive(IEvent eventInfo)
        {
            // "FullPath" is cast directly, so a non-string value throws and a missing value passes
            // null to the model.
            Model.HandleCreatedSystemFile((string)eventInfo.GetData("FullPath"));
        }
    }
}
