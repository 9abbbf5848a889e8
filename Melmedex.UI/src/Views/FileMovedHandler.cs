namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    
	/// <summary>
	/// Event handler to handle the "FilesMoved" event. 
	/// </summary>
	internal class FileMovedHandler : FileViewEventHandlerBase
	{
		/// <summary>
		/// Creates an instance of a FileMovedHandler.
		/// </summary>
		/// <param name="model">the files table model</param>
		public FileMovedHandler(FilesTableModel model) : base(model)
		{
		}

		/// <summary>
		/// Verifies if this already has a matching.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>        
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the exact, case-sensitive "FilesMoved" name on the "File" topic.
            return (eventInfo.Topic == "File"
                && eventInfo.Name.Equals("FilesMoved"));
        }

        /// <summary>
		/// Process the event.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>
		public override void Receive(IEvent eventInfo)
		{
			// A move carries a source and a destination, so the two-file helper passes both to the
			// model.
			HandleTwoFilesEvent( eventInfo, Model.HandleMovedFile);
		}
	}
}
