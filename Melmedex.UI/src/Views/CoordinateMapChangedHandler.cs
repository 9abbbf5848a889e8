namespace Melmedex.UI.Views
{
    using System;
    using Melmedex.Core.DataModel;
    using Melmedex.UI.Toolkit.Base;
    using Melmedex.Core.Events;
    using Melmedex.Core.FileManagement;	

    using Melmedex.Utilities;
    
	/// <summary>
	/// Event handler to handle the coordinate map changed event. 
	/// </summary>
	internal class CoordinateMapChangedHandler : FileViewEventHandlerBase
	{
	    
		/// <summary>
		/// Creates an instance of a CoordinateMapChangedHandler.
		/// </summary>
		/// <param name="model">the files table model</param>
		public CoordinateMapChangedHandler(FilesTableModel model) : base(model)
		{
			//Create an event filter that listens for the CoordinateMapChanged event 
			//on the ProjectSchematic topic.
			ViewCoordinateMapChangedEventFilter filter = new ViewCoordinateMapChangedEventFilter("ProjectSchematic");
			
			//Subscribe to the CoordinateMapChanged event on the ProjectSchematic
			//topic so that this handler is notified when the CoordinateMap is changed.
			UIManager.Instance.EventManager.Subscribe(this, filter);
		}
		         
		/// <summary>
		/// Process the coordinate map changed event.
		/// </summary>
		/// <param name="eventInfo">The event information.</param>
		public override void Receive(IEvent eventInfo)
		{
		    // The event data is not read; any coordinate map change refreshes the whole model.
		    Model.HandleCoordinateMapChanged();			
		}
	}
}
