namespace Melmedex.UI.Views
{
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;

    /// <summary>
	/// Event handler to handle the "FilesConvertToLocal" event. 
	/// </summary>
	internal class FileUsedLocalCopyHandler : FileViewEventHandlerBase
	{
		/// <summary>
		/// Creates an instance of a FileUsedLocalCopyHandler.
		/// </summary>
		/// <param name="model">the files table model</param>
		public FileUsedLocalCopyHandler(FilesTableModel model) : base(model)
		{
		}

		/// <summary>
		/// Verifies if this already has a matching.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>        
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches only the exact, case-sensitive "FilesConvertToLocal" name on the "File"
            // topic.
            return (eventInfo.Topic == "File"
                && eventInfo.Name.Equals("FilesConvertToLocal"));
        }
		
		/// <summary>
		/// Process the file repository converted to local event.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>
		public override void Receive(IEvent eventInfo)
		{
		    // The cast throws if "AffectedFilePaths" holds anything other than a string array or
		    // null.
		    string[] paths = (string[])eventInfo.GetData("AffectedFilePaths");
            // An event without paths leaves the view unchanged.
            if (paths == null)
            {
                return;
            }

			// Each path is updated separately, so an empty array does nothing.
			foreach (var path in paths)
			{
			    Model.HandleRepositoryToLocalConvertedFile(path);
			}			
		}
	}
}
