#region Using directives

using System;

#endregion

namespace Melmedex.UI.Toolkit.WindowManager
{
	/// <summary>
	/// The Window class represents a dynamically sizable window in the window manager.
	/// This window contains a Pane and has the ability to maintain its own dimensions.  A Window
	/// is part of either a horizontal window list or a vertical window list (or possibly both).
	/// </summary>
	internal class Window : IWindow
	{
		#region Private Members

		// rectangle defining the location of the window
		private Melmedex.UI.Toolkit.Drawing.Rectangle _rect;

		// parent that contains this window
		private Melmedex.UI.Toolkit.WindowManager.WindowList _parent;

		// contained pane
		private Melmedex.UI.Toolkit.WindowManager.Pane _pane;

		// whether or not this window is being managed in the active layout
		private bool _isActive;

		// is the window visible?
		private bool _visible = true;

		#endregion

		#region Constructors

		private Window() { }

		/// <summary>
		/// Constructs a window holding the input Pane.
		/// </summary>
		/// <param name="pane">The pane to hold in this window.</param>
		public Window( Melmedex.UI.Toolkit.WindowManager.Pane pane )
		{
			_pane = pane;

		}

		#endregion

		#region Public Operations

		public bool HorizontalScaleOnResize
		{
			get
			{
				return _pane.HorizontalScaleOnResize;
			}
		}

		public bool VerticalScaleOnResize
		{
			get
			{
				return _pane.VerticalScaleOnResize;
			}
		}

		/// <summary>
		/// Returns the Pane contained by this window.
		/// </summary>
		public Pane Pane
		{
			get
			{
				return _pane;
			}
		}

		/// <summary>
		/// Designed to be called by a parent window list after all child windows have been
		/// modified to the 'oldSplitter' state
		/// </summary>
		public void Restore()
		{
			this.UpdateControls();
		}

		/// <summary>
		/// Called by the parent window list to specify where this window should be.
		/// </summary>
		/// <param name="x">The left x-coordinate of the rectangle</param>
		/// <param name="y">The top y-coordinate of the rectangle</param>
		/// <param name="width">The width of the rectangle</param>
		/// <param name="height">The height of the rectangle</param>
		public void setRectangle( int x, int y, int width, int height )
		{
			// The size is raised to the pane's minimum before it is clipped to the parent, so
			// clipping can still make the window smaller than MinWidth or MinHeight.
			if ( width < MinWidth )
				width = MinWidth;
			if ( height < MinHeight )
				height = MinHeight;

			_rect = new Melmedex.UI.Toolkit.Drawing.Rectangle( x, y, width, height );

			// check if the visible window is last (should only occur with the Navigator)
			bool lastWin = Visible && ( Parent == null || Parent.FindRHSVisibleWindow( this ) == null );

			// if the rectangle computed goes outside the parent rectangle, then clip it
			if ( Parent != null )
				if ( _rect.Y + _rect.Height > Parent.Y + Parent.Height || lastWin )
					_rect.Height = Parent.Y + Parent.Height - _rect.Y;
			// if the rectangle computed goes outside the parent rectangle, then clip it
			if ( Parent != null )
				if ( _rect.X + _rect.Width > Parent.X + Parent.Width || lastWin )
					_rect.Width = Parent.X + Parent.Width - _rect.X;

			// put the window where it needs to be
			UpdateControls();
		}

        
		/// <summary>
		/// This method makes the in-memory window rectangle become the window control rectangle.
		/// </summary>
		public void UpdateControls()
		{
			// Windows outside the active layout keep their computed rectangle but do not move
			// their pane.
			if ( this.InActiveLayout )
				_pane.Bounds = new Melmedex.UI.Toolkit.Drawing.Rectangle( _rect.X, _rect.Y, _rect.Width, _rect.Height );
		}

		/// <summary>
		/// Used by Layout and WindowList to set the parent window list.
		/// </summary>
		public WindowList Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		/// <summary>
		/// Returns the left x-coordinate of this window component.
		/// </summary>
		public int X
		{
			get
			{
				return _rect.X;
			}
		}

		/// <summary>
		/// Returns the top y-coordinate of this window component.
		/// </summary>
		public int Y
		{
			get
			{
				return _rect.Y;
			}
		}

		/// <summary>
		/// Returns the width of this window component.
		/// </summary>
		public int Width
		{
			get
			{
				return _rect.Width;
			}
		}

		/// <summary>
		/// Returns the height of this window component.
		/// </summary>
		public int Height
		{
			get
			{
				return _rect.Height;
			}
		}

		/// <summary>
		/// Sets whether or not the window component is currently visible.
		/// </summary>
		public bool Visible
		{
			set
			{
				_visible = value;
				// The stored flag always changes, but the pane state is only told about it when
				// control updates are enabled.
				if ( Layout.EnableControlUpdate )
					_pane.ActiveState.Visible = value;
			}
			get
			{
				return _visible;
			}
		}

		/// <summary>
		/// Returns a Window.WindowVisibility via evaluating the states internal
		/// to the pane and any Layout it contains.
		/// </summary>
		internal WindowVisibility PaneVisibility
		{
			get
			{
				if ( _pane.IsMinimized )
					return WindowVisibility.Minimized;

				// A floating window that is in the active layout is reported as Closed when its
				// floating pane is hidden. Outside the active layout, HiddenFromActiveLayout
				// forces the result to Floating.
				if ( _pane.ActiveState == _pane.FloatedState )
				{
					// most common, floating resides within the active layout
					if ( this.InActiveLayout )
					{
						if ( _pane.FloatedState.FloatingPane != null && !_pane.FloatedState.FloatingPane.Visible )
							return WindowVisibility.Closed;
						return WindowVisibility.Floating;
					}
					else
					{
						if ( _pane.FloatedState.HiddenFromActiveLayout )
							return WindowVisibility.Floating;
						if ( _pane.FloatedState.FloatingPane != null && !_pane.FloatedState.FloatingPane.Visible )
							return WindowVisibility.Closed;
						return WindowVisibility.Floating;
					}
				}

				else
				{
					// A docked or navigator window that is not visible, and any other state, falls
					// through to Closed.
					if ( this.Visible )
					{
						if ( _pane.ActiveState == _pane.DockedState )
							return WindowVisibility.Docked;

						if ( _pane.ActiveState == _pane.NavigatorState )
							return WindowVisibility.Navigator;
					}
				}
				return WindowVisibility.Closed;
			}
		}

		//minimum width = default or max of children
		public int MinWidth
		{
			get
			{
				// The width is never below 30, even for a smaller control minimum.
				if ( this.Pane.ActiveControl != null )
					return System.Math.Max( 30, this.Pane.ActiveControl.MinimumSize.Width );
				else
					return 30;
			}
		}

		//minimum height = default or max of children
		public int MinHeight
		{
			get
			{
				// With no active control, the minimum height is the static header height, or 0
				// without a header. Otherwise it is the actual header height plus the control's
				// minimum height.
				return this.Pane.ActiveControl != null ? ( ( this.Pane.ShowHeader ? this.Pane.Header.Height : 0 ) + this.Pane.ActiveControl.MinimumSize.Height ) :
					( this.Pane.ShowHeader ? Melmedex.UI.Toolkit.WindowManager.Pane.HeaderHeight : 0 );
			}
		}

		/// <summary>
		/// Returns whether this window is being managed in the active layout's window manager
		/// </summary>
		public bool InActiveLayout
		{

			get
			{
				return _isActive;
			}
			set
			{
				_isActive = value;
			}
		}

		#endregion

		#region Internal Enumerations

		[Flags]
		internal enum WindowVisibility
		{
			Closed = 0x1,
			Docked = 0x2,
			Minimized = 0x4,
			Floating = 0x8,
			/// <summary>
			/// 0x16 is 22, which is not a single bit, so this value overlaps the Docked bit (0x2)
			/// when it is tested as a flag.
			/// </summary>
			Navigator = 0x16
		}

		#endregion

	}
}
