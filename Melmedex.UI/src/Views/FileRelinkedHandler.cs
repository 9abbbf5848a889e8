using Melmedex.UI.Toolkit.Base;
using Melmedex.Core.Events;

namespace Melmedex.UI.Views
{
	/// <summary>
	/// Event handler to handle the "FilesRelinked" and "FilesRepaired" events. 
	/// </summary>
	internal class FileRelinkedHandler : FileViewEventHandlerBase
	{
		/// <summary>
		/// Creates an instance of a FileRelinkedHandler.
		/// </summary>
		/// <param name="model">the files table model</param>
		public FileRelinkedHandler(FilesTableModel model) : base(model)
		{
		}

		/// <summary>
		/// Verifies if this already has a matching.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>        
        public override bool IsMatch(IEvent eventInfo)
        {
            // "FilesRelinked" and "FilesRepaired" share one handler because both are processed the
            // same way by the model.
            return (eventInfo.Topic == "File"
                    && (eventInfo.Name.Equals("FilesRelinked")
                        || eventInfo.Name.Equals("FilesRepaired")));
        }
		
		/// <summary>
		/// Process the file relinked event.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>
		public override void Receive(IEvent eventInfo)
		{
			// Both event names are handled as two-file events, the old link and the new one.
			HandleTwoFilesEvent( eventInfo, Model.HandleRelinkedFile);
		}
	}
}
