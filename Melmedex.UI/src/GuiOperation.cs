using Melmedex.Core.Commands;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.Core.Locale;

namespace Melmedex.UI
{
	/// <summary>
	/// This is the abstract base class from which all GuiOperations should inherit.
	/// GuiOperations are high level operations that can perform one or more <see cref="Melmedex.Core.Commands.Command">commands</see> 
	/// and/or high level GUI operations.  They may also modify the state of the application.
	/// </summary>
	/// <remarks>
	/// The subclass should be derived for modeling "add on" features to the application.  It
	/// is best that the business logic of the feature, i.e. how the data flows in the application,
	/// be embedded in this abstract class.  The GUI toolkit allows much freedom in setting up the
	/// control layout, so it is best to avoid layout information in this class.  In the ideal case
	/// it should only be performing commands.
	/// </remarks> 
	[PublishedAttribute()]
	public abstract class GuiOperation : IGuiOperation, IGuiOperationContainer
	{
		#region Virtual implementations of Public Methods.
		/// <summary>
		/// The methods of the implementing subclass are invoked through this interface's Invoke method.
		/// The method gets passed a context object that holds the workspace on which it is operating, 
		/// the view from which the call occurred, and the <see cref="GuiOperationPostProcess">post process</see>
		/// that should occur after this method is called. 
		/// </summary>
		/// <param name="context">Context object for this invocation.</param>
		[PublishedAttribute()]
		public abstract void Invoke(GuiOperationContext context);
		#endregion Virtual implementations of Public Methods.

		#region Public methods to be overridden by GuiOperations

		/// <summary>
		/// If an <see cref="GuiMetaData">GuiMetaData</see> boolean value, <see cref="GuiMetaData.Checkable"/>, is set to <c>true</c> then
		/// this method is called before the UI is refreshed and its purpose is to set 
		/// the initial checked state of the UI widget.
		/// </summary>
		/// <param name="context">The context holds the initial values of a control state.  These should be
		/// modified by the method to reflect the actual state of the application.</param>
		[PublishedAttribute()]
		public virtual void GuiItemCallBack(GuiInformationContext context)
		{
		}

		#endregion Public methods to be overridden by GuiOperations

		#region Protected methods

		/// <summary>
		/// Protected, so only subclasses can construct operations.
		/// </summary>
		protected GuiOperation()
		{
		}
		#endregion Protected methods
		#region GuiOperationNotifier
		/// <summary>
		/// Handler declaration for asynchronous commands.
		/// </summary>
		public delegate void CommandAysncCompletionHandler(GuiOperationContext context, CommandAsyncResult commandResult);
		#endregion
	}
}
