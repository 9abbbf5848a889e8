using System;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Represents a main window. A dialog is basically a window inside another window.
	/// Dialogs can be created with the <see cref="Style">Styles</see> DialogStyle.BorderOnly and
	/// DialogStyle.BorderAndTitle which create a frameless window with or without a titlebar.
	/// </summary>
	[Published]
	public class Window : Control, ISupport3DButtons, ISupport3DMotion, ISupport3DCommands
	{
		/// <summary>
		/// Adapter handed to the native window so its activation, deactivation and close
		/// notifications reach the overridable On* methods of the owning Window.
		/// </summary>
		private class Callback : Control.ControlCallback, IWindowCallback
		{
			private Window _callback;
			
			internal Callback(Window callback) : base (callback)
			{ _callback = callback; }
			
			public void OnActivated(EventArgs args) {
				_callback.OnActivated(args);
			}
			public void OnDeactivated(EventArgs args) {
				_callback.OnDeactivated(args);
			}
			public void OnClose(WindowCloseEventArgs args) {
				// The native close notification is routed to OnBeforeClose, so BeforeClose
				// handlers see it and can set InterruptClose on the shared args.
				_callback.OnBeforeClose(args);
			}
		}
		
		
		private IWindow _win;
		private StatusBar _statusBar;
		/// <summary>
		/// Provides the reference to the program's main window. 
		/// Note that this is not necessarily the currently active window.
		/// </summary>
		[Published] public static Window MainWindow = null;
		private static Window _activeWindow = null;
		
		private Dialog _navigator;
		private bool _navMode;
		
		/// <summary>
		/// Returns a reference to the program's current active window.
		/// </summary>
		public static Window ActiveWindow
		{
			// While no window is active (after a deactivation) callers get MainWindow instead, so
			// this is null only before any Window exists.
			get { return _activeWindow ?? MainWindow; }
			set { _activeWindow = value; }
		}

		internal Dialog Navigator
		{
			get { return _navigator;}
			set { _navigator = value; }
		}
		
		/// <summary>
		/// Creates a new instance of the Window class
		/// </summary>
		[Published] public Window() {
			// Create window through factory.
			_win = UIFactory.newWindow();
			// The callback is registered before InitializeControl and SetDefaultIcon, so events
			// raised during setup already reach this instance.
			_win.SetCallbackObject(new Callback(this));
			
			// Add status bar
			_statusBar = new StatusBar(_win.StatusBar);
			
			// Initialize control
			InitializeControl();

			// Set default icon
			SetDefaultIcon();
			
			// Only the first Window constructed becomes MainWindow and initialises GlobalAPI with
			// its handle; later windows leave both untouched.
			if (MainWindow == null)
			{
				MainWindow = this;
				GlobalAPI.Init(this.Handle);
			}
		}

		/// <summary>
		/// Method to force a resize/reposition of the window
		/// </summary>
		public void JiggleWindowSize() { _win.JiggleWindowSize(); }
		
		internal int GetNonClientHeight()
		{
			// Distance from the outer top edge to the client origin, i.e. title bar plus top
			// border. Example: client at Y 130, bounds at Y 100 gives 30.
			return this.PointToGlobal(new Point(0,0)).Y - this.Bounds.Y;
		}

		/// <summary>
		/// Bring this window to the front.
		/// </summary>
		[Published] public override void BringToFront()
		{
			// In navigator mode the overlay dialog sits above this window, so it is raised instead
			// of the window itself.
			if (_navMode)
			{
				_navigator.BringToFront();
				return;
			}
			
			base.BringToFront();
		}
		
		/// <summary>
		/// Specify whether or not this window should render as a navigator window.
		/// </summary>
		public bool NavMode
		{
			get { return _navMode; }
			set
			{
				// Setting the current value again returns early, so the handler is never
				// subscribed twice and an absent navigator is never closed.
				if (_navMode == value)
					return;
				
				_navMode = value;
				if (_navMode)
				{
					if (_navigator == null)
					{
						_navigator = new Dialog();
						_navigator.Visible = false;
						_navigator.Style = DialogStyle.CustomMask;
						_navigator.Margins = Padding.Empty;
						_navigator.BackColor = Utilities.Palette.Black;
					}
					// Subscribed on every switch into navigator mode and removed on every switch
					// out, keeping exactly one subscription while the mode is on.
					_navigator.BeforeClose += _navigator_BeforeClose;
					
					// Shown before Bounds is set. The overlay is inset 4 pixels on the left, top
					// and right and covers the non-client height minus 6; a 30 pixel non-client
					// area on an 800 wide window gives 792 by 24 at (X+4, Y+4).
					_navigator.Show(this);
					_navigator.Bounds = new Rectangle(this._win.Bounds.X+4,
					                                  this._win.Bounds.Y+4,
					                                  this._win.Bounds.Width-8,
					                                  this.GetNonClientHeight()-6);
				} 
				else
				{
					// Unsubscribe before Close, otherwise closing the navigator would re-enter
					// _navigator_BeforeClose and close this window too.
					_navigator.BeforeClose -= _navigator_BeforeClose;
					_navigator.Close();
					_navigator.Dispose();
					_navigator = null;					
				}
			}
		}
		
		/// <summary>
		/// Closing the overlay by the user closes the owning window instead; InterruptClose keeps
		/// the navigator itself open until NavMode is turned off.
		/// </summary>
		private void _navigator_BeforeClose(object sender, WindowCloseEventArgs args)
		{
			this.Close();
			args.InterruptClose = true;
		}
		
		/// <summary>
		/// Executed when the location changes.
		/// </summary>
		/// <param name="args">Event arguments for a location changed event.</param>
		protected override void OnLocationChanged(LocationChangedEventArgs args)
		{
			// Keeps the overlay 4 pixels inside the window's top-left corner while moving, clamped
			// so it never starts left of or above the combined area of all screens. Its size is
			// kept.
			if (_navigator != null)
			{
				int x = args.Location.X + 4;
				int y = args.Location.Y + 4;
				
				Rectangle allscreens = Screen.BoundsAcrossAllScreens;
				int smallestX = allscreens.X;
				int smallestY = allscreens.Y;
				_navigator.Bounds = new Rectangle((x < smallestX) ? smallestX : x,
				                                  (y < smallestY) ? smallestY : y,
				                                  _navigator.Bounds.Width ,
				                                  _navigator.Bounds.Height);
			}
			base.OnLocationChanged (args);
		}
		
		/// <summary>
		/// Executed when the size changes.
		/// </summary>
		/// <param name="args">Event arguments for size changed events.</param>
		protected override void OnSizeChanged(SizeChangedEventArgs args)
		{
			// Same 4 pixel offset and screen clamping as on move, but the width and height are
			// recomputed from the new window size with the same insets as in NavMode.
			if (_navigator != null)
			{
				int x = this.Bounds.X+4;
				int y = this.Bounds.Y+4;
				
				Rectangle allscreens = Screen.BoundsAcrossAllScreens;
				int smallestX = allscreens.X;
				int smallestY = allscreens.Y;
				_navigator.Bounds = new Rectangle((x < smallestX) ? smallestX : x,
				                                  (y < smallestY) ? smallestY : y,
				                                  this.Bounds.Width-8,
				                                  this.GetNonClientHeight()-6);
			}
			base.OnSizeChanged (args);
		}
		
		/// <summary>
		/// Closes this window. This method will call back via <see cref="IWindowCallback.OnClose"/>.
		/// Close is delayed until the application returns to its main loop.
		/// </summary>
		[Published] public void Close() {
			_win.Close();
		}
		
		/// <summary>
		/// Obtains the Win32 handle for a given window.
		/// </summary>
		public IntPtr WindowHandle
		{
			get { return _win.WindowHandle;}
		}
		
		/// <summary>
		/// Connects this window to the 3D Controller (3Dconnexion SDK), to receive
		/// events from a 3D mouse. This method must be called after the creation of
		/// the window and <see cref="OnMotion">OnMotion</see> must be overridden to
		/// analyze events.
		/// </summary>
		public bool Connect3D()
		{
			// This window is passed as the button, motion and command receiver, so 3D mouse input
			// ends up in On3DButtonPress/Release, OnMotion and OnCommand below.
			return _win.Connect3D(this,this,this);
		}
		
		/// <summary>
		/// disconnects a 3D mouse via a windows 3D connexion
		/// </summary>
		public void Disconnect3D()
		{
			_win.Disconnect3D();
		}
		
		/// <summary>
		/// Whether the window is connected to a 3D Mouse.
		/// </summary>
		public bool IsConnected3D
		{
			get { return _win.IsConnected3D; }
		}
		
		/// <summary>
		/// Sets the control that receives the motion events of the 3Dconnexion mouse.
		/// </summary>
		public void SetActive3DMotionControl(ISupport3DMotion control)
		{
			_win.SetActive3DMotionControl(control);
		}
		
	
		/// <summary>
		/// Returns or sets a string with its title.
		/// </summary>
		[Published] public string Text {
			get { return _win.Text;}
			set { _win.Text = value; }
		}
		
		/// <summary>
		/// Returns or sets an Icon with its title.
		/// </summary>
		[Published] public Icon Icon {
			// The public Icon is kept in the native icon's Tag; a native icon without such a Tag
			// reads back as null.
			get { Interfaces.Drawing.IIcon icon = _win.Icon; return icon == null ? null : icon.Tag as Icon; }
			set { if(value == null) _win.Icon = null; else _win.Icon = value.InternalObject;}
		}
		
		/// <summary>
		/// Returns or sets the window´s borders style, titlebar visibility, and movability.
		/// </summary>
		/// <value>It is Melmedex.UI.Toolkit.DialogStyle .</value>
		[Published] public DialogStyle Style {
			get { return _win.Style; }
			set { _win.Style = value; }
		}
		
		/// <summary>
		/// Returns or sets a boolean that determines whether this window is always in front.
		/// It also determines whether or not this window floats in front of normal windows.
		/// </summary>
		[Published] public bool TopMost {
			get { return _win.TopMost; }
			set { _win.TopMost = value; }
		}
		
		/// <summary>
		/// Returns or sets the state of the window
		/// </summary>
		[Published] public WindowState WindowState  {
			get { return _win.WindowState; }
			set { _win.WindowState = value; }
		}
		
		/// <summary>
		/// Returns or sets whether the window should be hidden from view in the window list or
		/// search the window list when it is minimized. It applies only to windows with their
		/// state property equal to WindowStates.Minimized.
		/// </summary>
		[Published] public bool HideWhenMinimized {
			get { return _win.HideWhenMinimized; }
			set { _win.HideWhenMinimized = value; }
		}

		/// <summary>
		/// Gets a reference to the status bar encapsulated in this window.
		/// </summary>
		[Published] public StatusBar StatusBar {
			get { return _statusBar; }
		}
		
		/// <summary>
		/// Returns or sets this windows client size (excluding the titlebar)
		/// </summary>
		[Published] public Size ClientSize
		{
			get { return _win.ClientSize; }
			set { _win.ClientSize = value; }
		}
		
		/// <summary>
		/// Adds a sub-control to this control.
		/// </summary>
		[Published] public void Add(Control control) {
			_win.Add(control.InternalControl);
		}
		
		[Published] public MenuBar CreateMenuBar()
		{
			MenuBar mb = new MenuBar(_win.AddMenuBar());
			// Every menu bar created here is also recorded in MenuBars; bars added to the native
			// window by other means are not listed.
			_menuBars.Add(mb);
			return mb;
		}
		
		System.Collections.Generic.List<MenuBar> _menuBars = new System.Collections.Generic.List<MenuBar>();
		[Published] public System.Collections.Generic.List<MenuBar> MenuBars
		{
			get { return _menuBars; }
		}
		
		[Published] public ToolBar CreateToolBar()
		{
			ToolBar tb = new ToolBar(_win.AddToolBar());
			// Every tool bar created here is also recorded in ToolBars.
			_toolBars.Add(tb);
			return tb;
		}
		
		System.Collections.Generic.List<ToolBar> _toolBars = new System.Collections.Generic.List<ToolBar>();
		[Published] public System.Collections.Generic.List<ToolBar> ToolBars
		{
			get { return _toolBars; }
		}
		
		/// <summary>
		/// Destroys this window. This is called automatically by the system under normal circumstances.
		/// </summary>		
		[Published] public override void Dispose()
		{
			// Any navigator overlay is closed first, then base disposal runs while _win is still
			// set, since InternalControl returns _win. Fields are nulled so a second Dispose skips them.
			if (_navMode)
				NavMode = false;
			base.Dispose ();
			if (_win != null) {
				_win.Dispose ();
				_win = null;
			}
			
			if (_statusBar != null) {
				_statusBar.Dispose();
				_statusBar = null;
			}
		}
		
		// For internal consumption by the system.
		internal override IControl InternalControl
		{
			get { return InternalWindow; }
		}
		
		internal IWindow InternalWindow
		{
			get { return _win; }
		}
		
		// Override to handle activation via the callback interface.
		/// <summary>
		/// Executed when the window is activated.
		/// </summary>
		/// <param name="args">Event arguments for the Activated event.</param>
		[Published] protected virtual void OnActivated(EventArgs args)
		{
			// Activation sets the static active window; deactivation clears it below, so
			// ActiveWindow then falls back to MainWindow.
			_activeWindow = this;
			if (Activated != null)
				Activated(this, args);
		}
		
		// Override to handle de-activation via the callback interface.
		/// <summary>
		/// Executed when the window is deactivated.
		/// </summary>
		/// <param name="args">Event arguments for the Deactivated event.</param>
		[Published] protected virtual void OnDeactivated(EventArgs args)
		{
			// Cleared whichever window was active, not only if it was this one.
			_activeWindow = null;
			if (Deactivated != null)
				Deactivated(this, args);
		}
		
		/// <summary>
		/// Occurs when the window is activated.
		/// </summary>
		[Published] public event EventDelegate Activated;
		
		/// <summary>
		/// Occurs when the window loses its focus.
		/// </summary>
		[Published] public event EventDelegate Deactivated;
		
		/// <summary>
		/// Occurs when the window is about to close.
		/// </summary>
		[Published] public event WindowCloseEventDelegate BeforeClose;
		
		// Override to handle closure via the callback interface.
		/// <summary>
		/// Executed when the window is about to close.
		/// </summary>
		/// <param name="args">Event arguments BeforeClose.</param>
		[Published] protected virtual void OnBeforeClose(WindowCloseEventArgs args)
		{
			if (BeforeClose != null)
				BeforeClose(this, args);
		}
		
		/// <summary>
		/// Occurs when a button of the 3DMouse is pressed.
		/// </summary>
		public event Melviren3DDeviceButtonEventDelegate Button3DPress;
		
		/// <summary>
		/// Occurs when a button of the 3DMouse is released.
		/// </summary>
		public event Melviren3DDeviceButtonEventDelegate Button3DRelease;
		
		/// <summary>
		/// Executed when a button of the 3DMouse is released.
		/// </summary>
		/// <param name="keycode">keycode generating the event.</param>
		public void On3DButtonRelease(int keycode)
		{
			if (Button3DRelease != null)
				Button3DRelease(this, keycode);
		}
		
		/// <summary>
		/// Executed when a button of the 3DMouse is pressed.
		/// </summary>
		/// <param name="keycode">keycode generating the event.</param>
		public void On3DButtonPress(int keycode)       
		{
			if (Button3DPress != null)
				Button3DPress(this, keycode);
		}
		
		/// <summary>
		/// Occurs whenever there is a 3D Connexion motion event.
		/// </summary>
		public event Melviren3DDeviceMotionEventDelegate Motion3DEvent;
		
		/// <summary>
		/// Executed when a motion event is received from the 3Dconnexion device.
		/// </summary>
		/// <param name="args">3D motion arguments containing the new position.</param>
		public virtual void OnMotion(Melviren3DMotionArgs args)
		{
			if (Motion3DEvent != null)
				Motion3DEvent(this,args);
		}
		
		/// <summary>
		/// Executed when the control handles a 3D Mouse event.
		/// </summary>
		/// <param name="args">Event arguments for the 3D command event.</param>
		public virtual void OnCommand(int args)
		{
			if (CommandEvent != null)
				CommandEvent(this,args);
		}
		
		/// <summary>
		/// Occurs when a 3Dconnexion device generates a command event.
		/// </summary>
		public  event Melviren3DDeviceCommandEventDelegate CommandEvent;
		
		private void SetDefaultIcon()
	    {
			Icon icon = EmbeddedImageAndIconLibrary.MelmedexLogo_32x32_AsIcon;

			// The embedded icon may be missing, in which case the window keeps whatever icon the
			// native window had.
			if( icon != null)
				Icon = icon;
	    }
	}
}
