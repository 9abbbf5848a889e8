using Melmedex.Core.Commands;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI
{
	/// <summary>
	/// A sealed class defining context information provided to a GuiOperation.  When a
	/// GuiOperation's <see cref="Melmedex.UI.GuiOperation.GuiItemCallBack"/> method is invoked, the
	/// control setting methods on this class should be invoked to set the state of the 
	/// control according to the present state of the application.
	/// </summary>
	[PublishedAttribute()]
	public sealed class GuiInformationContext
	{
		#region Private Data
		private bool _visible;
		private bool _enabled;
		private bool _checked;
		private string _text;
		private string _image;
		private IQueryContext _context;
		private Control _invoker;
		private Workspace _workspace;
		private View _view;
		private object _source;
		#endregion

		#region Constructors
		/// <summary>
		/// The default constructor is made private.
		/// </summary>
		private GuiInformationContext()
		{
		}

		/// <summary>
		/// An internal constructor that is only used during refreshes to cache the control 
		/// states.
		/// </summary>
		/// <param name="workspace"></param>
		/// <param name="view"></param>
		internal GuiInformationContext(Workspace workspace, View view)
		{
			// With no workspace given, the active workspace is captured when the context is built.
			_workspace = workspace ?? UIManager.Instance.GetActiveWorkspace();
			_view = view;
		}
		#endregion
		
		#region Context Information
		/// <summary>
		/// Returns the context object that represents the context in which a query is executed.
		/// This may include the features and other objects that are selected by the
		/// user.
		/// </summary>
		[PublishedAttribute()]
		public IQueryContext QueryContext
		{
			get 
			{
				// The query context is fetched lazily on first access and then cached for this
				// refresh.
				if (_context == null)
				{
					_context = UIManager.SafeQueryContext;
				}	
				return _context;
			}
		}
	

		/// <summary>
		/// The <see cref="GuiMetaData"/>.<see cref="GuiMetaData.Name">Name</see> to use if no explicit text.
		/// </summary>
		[PublishedAttribute()]
		public string Text
		{
			get	{ return _text;	}
			set { _text = value; }
		}

		[PublishedAttribute()]
		public string Image
		{
			get	{ return _image; }
			set { _image = value; }
		}

		/// <summary>
		/// If the UI is populated with operations from multiple scope contexts (windows) 
		/// simultaneously, the visibility check to see if this operation is from a different 
		/// scope on this refresh can be skipped by setting this value.  This can also be 
		/// used to force an operation to be shown based upon the application's state.
		/// </summary>
		[PublishedAttribute()]
		public bool Visible
		{
			get 
			{
				// While callbacks are ignored, every item reads as visible whatever the callback
				// set.
				if (UIManager.Instance.IgnoreCallbacks)
				{
					return true;
				}
				return _visible; 
			}
			set 
			{ 
				_visible = value; 
			}
		}

		[PublishedAttribute()]
		public bool Enabled
		{
			get 
			{
				// While callbacks are ignored, every item reads as enabled whatever the callback
				// set.
				if (UIManager.Instance.IgnoreCallbacks)
				{
					return true;
				}
				return _enabled; 
			}
			set 
			{ 
				_enabled = value; 
			}
		}

		/// <summary>
		/// For a checkable item (see <see cref="GuiOperationMetaData.Checkable"/>),
		/// this property will set the control to the checked state.  Otherwise this 
		/// should not be set.
		/// </summary>
		[PublishedAttribute()]
		public bool Checked
		{
			get 
			{ 
				return _checked; 
			}
			set 
			{ 
				_checked = value; 
			}
		}

		/* Any new information should be added to the SynchronizeWithGuiOperationContext method */
		internal void SynchronizeWithGuiOperationContext(GuiOperationContext context)
		{
			// These values overwrite the ones set in the constructor, including the active
			// workspace fallback.
			_source = context.Source;
			_workspace = context.Workspace;
			_view = context.View;
		}

		[PublishedAttribute()]
		public Workspace Workspace
		{
			get { return _workspace; }
		}
		
		[PublishedAttribute()]
		public View View
		{
			get { return _view; }
		}

		public Control Control 
		{
			get { return _invoker; }
			set { _invoker = value; }
		}

		public object Source 
		{
			get { return _source; }
			internal set { _source = value; }
		}
		
		public bool HasSource
		{
			// False whenever no source was synchronized or assigned.
			get { return _source != null; }
		}
	}
	#endregion
}
