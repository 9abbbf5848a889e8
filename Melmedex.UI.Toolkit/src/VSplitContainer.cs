namespace Melmedex.UI.Toolkit
{
	using IUIVSplitContainer = global::Melmedex.UI.Toolkit.Interfaces.ISplitContainer;
	using Melmedex.UI.Toolkit.Drawing;

	/// <summary>
	/// Provides a container that can host other Controls, including scrolling the displayed Control.
	/// </summary>
	public class VSplitContainer : SplitContainer
	{
		/// <summary>
		/// Initializes a SplitContainer instance.
		/// </summary>
		public VSplitContainer()
		{
			// Only the factory call differs from other split containers; it decides the
			// orientation.
			_splitContainer = UIFactory.newVSplitContainer();
			// The callback is attached before InitializeControl so initialization events are
			// delivered.
			_splitContainer.SetCallbackObject(new Callback(this));
			InitializeControl();
		}
	}
}
