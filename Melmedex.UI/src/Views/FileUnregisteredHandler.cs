namespace Melmedex.UI.Views
{
    using System.Collections.Generic;
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    using Melmedex.Core.FileManagement;
    using Melmedex.Core.DataModel;
    
	/// <summary>
	/// Event handler to handle the "FilesUnregistered" event. 
	/// </summary>
	internal class FileUnregisteredHandler : FileViewEventHandlerBase
	{
		/// <summary>
		/// Creates an instance of a FileUnregisteredHandler.
		/// </summary>
		/// <param name="model">the files table model</param>
		public FileUnregisteredHandler(FilesTableModel model) : base(model)
		{
		}
		
		/// <summary>
		/// Verifies if this already has a matching.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>       
        public override bool IsMatch(IEvent eventInfo)
        {
            // A direct "FilesUnregistered" event on the "File" topic always matches, before any
            // deletion data is inspected.
            if (eventInfo.Topic == "File"
                && eventInfo.Name.Equals("FilesUnregistered"))
            {
                return true;
            }

            // Then check if it is the case for the event topic 'File' and the event name 'FilesDeleted'.
            // Sometimes an UnRegister does not occur nicely when a file is removed, so we need an extra check
            FileEvent fileEvent = eventInfo as FileEvent;
            // Only a FileEvent carries the "AffectedFiles" data read below, so any other event
            // type falls through to false.
            if (fileEvent != null)
            {
                // A "FilesDeleted" event matches here only when a deleted file no longer has a
                // live reference, since no separate unregister event may arrive for it.
                if (fileEvent.Name == "FilesDeleted")
                {
                    // check if any of the files were unregistered
                    IEnumerable<DataReference> affected = fileEvent.GetData("AffectedFiles") as IEnumerable<DataReference>;
                    // A missing or differently typed "AffectedFiles" value leaves the event
                    // unmatched instead of throwing.
                    if (affected != null)
                    {
                        foreach (var reference in affected )
                        {
                            // One dead reference is enough to treat the whole deletion as an
                            // unregistration.
                            if (!reference.IsAlive)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
		
		/// <summary>
		/// Process a file unregistered event.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>
		public override void Receive(IEvent eventInfo)
		{
			// Deletions accepted by IsMatch also arrive here and are handled exactly as
			// unregistrations.
			HandleSingleFileEvent( eventInfo, Model.HandleUnregisteredFile);
		}
	}
}
