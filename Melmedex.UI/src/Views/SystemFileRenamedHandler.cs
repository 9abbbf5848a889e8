namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    
    /// <summary>
    /// Event handler to handle the "SystemFileRenamed" event. 
    /// </summary>
    internal class SystemFileRenamedHandler : FileViewEventHandlerBase
    {
        /// <summary>
        /// Creates an instance of a SystemFileRenamedHandler.
        /// </summary>
        /// <param name="model">the files table model</param>
        public SystemFileRenamedHandler(FilesTableModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Verifies if this already has a matching.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the exact, case-sensitive "SystemFileRenamed" name on the "File" topic.
            return (eventInfo.Topic == "File"
                    && eventInfo.Name.Equals("SystemFileRenamed"));
        }

        /// <summary>
        /// Process the renamed system file event.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        public override void Receive(IEvent eventInfo)
        {
            // The old path comes first and the new path second, and neither is checked for null
            // before the call.
            Model.HandleRenamedSystemFile(
                (string)eventInfo.GetData("OldFullPath"),
                (string)eventInfo.GetData("FullPath"));
        }
    }
}
