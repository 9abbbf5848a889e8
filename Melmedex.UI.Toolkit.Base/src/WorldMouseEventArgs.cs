using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Represents a respecialized mouse event in the local UI system.
	/// </summary>
	public class WorldMouseEventArgs : EventArgs
	{
		/// <summary>
		/// The original screen-space arguments are kept so their button, wheel and pixel values can
		/// be passed through unchanged.
		/// </summary>
		private MouseEventArgs _mouseEventArgs;
		/// <summary>
		/// The world point is stored apart from the mouse arguments, so X, Y and Location may
		/// differ from the screen values.
		/// </summary>
		private PointF _worldPt;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="args">Mouse event args</param>
		/// <param name="worldPt">World space point</param>
		public WorldMouseEventArgs(MouseEventArgs args, PointF worldPt)
		{
			_mouseEventArgs = args;
			_worldPt = worldPt;
		}

		/// <summary>
		/// The world button down.
		/// </summary>
		public MouseButton Button
		{
			get
			{
				// The button comes straight from the wrapped arguments, with no world transform
				// applied.
				return _mouseEventArgs.Button;
			}
		}

		/// <summary>
		/// The world mouse wheel delta.
		/// </summary>
		public int Delta
		{
			get
			{
				return _mouseEventArgs.Delta;
			}
		}
		/// <summary>
		/// World X position at the time of the event.
		/// </summary>
		public float X
		{
			get
			{
				return _worldPt.X;
			}
		}
		/// <summary>
		/// World Y position at the time of the event.
		/// </summary>
		public float Y
		{
			get
			{
				return _worldPt.Y;
			}
		}
		/// <summary>
		/// Gets a PointF that represents the X and Y coordinates of the mouse.
		/// </summary>
		public PointF Location
		{
			get
			{
				return _worldPt;
			}
		}

		/// <summary>
		/// Gets the X Global coordinate of the mouse.
		/// </summary>
		public float GlobalX
		{
			get
			{
				return _mouseEventArgs.GlobalX;
			}
		}

		/// <summary>
		/// Gets the Y Global coordinate of the mouse.
		/// </summary>
		public float GlobalY
		{
			get
			{
				return _mouseEventArgs.GlobalY;
			}
		}

		/// <summary>
		/// Gets a PointF that represents the Global X and Y coordinates of the mouse.
		/// </summary>
		public PointF GlobalLocation
		{
			get
			{
				// The global location is cast to PointF so it matches the float type of Location.
				return (PointF)_mouseEventArgs.GlobalLocation;
			}
		}

		/// <summary>
		/// Gets the original X screen coordinate
		/// </summary>
		public int OriginalX
		{
			get
			{
				// This is the untransformed screen X, unlike X, which is in world units.
				return _mouseEventArgs.X;
			}
		}

		/// <summary>
		/// Gets the original Y screen coordinate
		/// </summary>
		public int OriginalY
		{
			get
			{
				return _mouseEventArgs.Y;
			}
		}

		/// <summary>
		/// Gets a Point that represents the X and Y screen coordinates of the mouse.
		/// </summary>
		public Point OriginalLocation
		{
			get
			{
				return _mouseEventArgs.Location;
			}
		}

		/// <summary>
		/// Represents the Mouse's state.
		/// </summary>
		public MouseEventArgs MouseEventArgs
		{
			get
			{
				return _mouseEventArgs;
			}
		}
	}
}
