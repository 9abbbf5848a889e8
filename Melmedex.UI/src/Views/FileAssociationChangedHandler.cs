using Melmedex.UI.Toolkit.Base;
using Melmedex.Core.Events;

namespace Melmedex.UI.Views
{
	/// <summary>
	/// Event handler to handle the "FileAssociatedWithContainer" and "FileDisassociatedWithContainer" events. 
	/// </summary>
	internal class FileAssociationChangedHandler : FileViewEventHandlerBase
	{
		/// <summary>
		/// Creates an instance of a FileAssociationChangedHandler.
		/// </summary>
		/// <param name="model">the files table model</param>
		public FileAssociationChangedHandler(FilesTableModel model) : base(model)
		{
		}

		/// <summary>
		/// Verifies if this already has a matching.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>       
        public override bool IsMatch(IEvent eventInfo)
        {
            // Association and disassociation share one handler because the model refreshes the
            // same path in both cases.
            return (eventInfo.Topic == "File"
                && (eventInfo.Name.Equals("FileAssociatedWithContainer")
                || eventInfo.Name.Equals("FileDisassociatedWithContainer")));
        }
		
		/// <summary>
		/// Process the file association changed event.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>
		public override void Receive(IEvent eventInfo)
		{
			// The cast passes null on to the model when "CorrespondingPath" is missing, and throws
			// for a non-string value.
			Model.HandleFileAssociationChanged(
		        (string)eventInfo.GetData("CorrespondingPath"));
		}
	}
}
