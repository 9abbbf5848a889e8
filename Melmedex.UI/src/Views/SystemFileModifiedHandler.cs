namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    
    /// <summary>
    /// Event handler to handle the "SystemFileModified" event. 
    /// </summary>
    internal class SystemFileModifiedHandler : FileViewEventHandlerBase
    {
        /// <summary>
        /// Creates an instance of a SystemFileModifiedHandler.
        /// </summary>
        /// <param name="model">the files table model</param>
        public SystemFileModifiedHandler(FilesTableModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Verifies if this already has a matching.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the exact, case-sensitive "SystemFileModified" name on the "File"
            // topic.
            return (eventInfo.Topic == "File"
                    && eventInfo.Name.Equals("SystemFileModified"));
        }

        /// <summary>
        /// Process the modified system file event.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override void Receive(IEvent eventInfo)
        {
            // "FullPath" is cast directly, so a non-string value throws and a missing value passes
            // null to the model.
            Model.HandleModifiedSystemFile((string)eventInfo.GetData("FullPath"));
        }
    }
}
