namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    
	/// <summary>
	/// Event handler to handle the "FilesRenamed" event. 
	/// </summary>
	internal class FileRenamedHandler : FileViewEventHandlerBase
	{
		/// <summary>
		/// Creates an instance of a FileRenamedHandler.
		/// </summary>
		/// <param name="model">the files table model</param>
		public FileRenamedHandler(FilesTableModel model) : base(model)
		{
		}

		/// <summary>
		/// Verifies if this already has a matching.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>       
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the exact, case-sensitive "FilesRenamed" name on the "File" topic.
            return (eventInfo.Topic == "File"
                && eventInfo.Name.Equals("FilesRenamed"));
        }
		
		/// <summary>
		/// Process the event.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>
		public override void Receive(IEvent eventInfo)
		{
			// A rename carries an old and a new file, so the two-file helper passes both to the
			// model.
			HandleTwoFilesEvent( eventInfo, Model.HandleRenamedFile);
		}
	}
}
