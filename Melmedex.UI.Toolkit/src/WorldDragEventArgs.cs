using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Describes event arguments for world drag events.
	/// </summary>
	public class WorldDragEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the original drag event unchanged next to its world point; the world values are
		/// fixed at construction.
		/// </summary>
		private DragEventArgs _dragEventArgs;
		private PointF _worldPt;
		
		/// <summary>
		/// Creates a new drag event args from drag event and world coordinate.
		/// </summary>
		/// <param name="args">Drag event.</param>
		/// <param name="worldPt">Worldpt.</param>
		public WorldDragEventArgs(DragEventArgs args, PointF worldPt)
		{
			_dragEventArgs = args;
			_worldPt = worldPt;
		}
		
		/// <summary>
		/// Returns the drag event args.
		/// </summary>
		public DragEventArgs DragEventArgs {
			get { return _dragEventArgs; }
		}
		
		/// <summary>
		/// Returns the world x-coordinate.
		/// </summary>
		public float X {
			get { return _worldPt.X; }
		}
		
		/// <summary>
		/// Returns the world y-coordinate.
		/// </summary>
		public float Y {
			get { return _worldPt.Y; }
		}
		
		/// <summary>
		/// Returns the location of the event in
		/// world coordinates.
		/// </summary>
		public PointF Location {
			get { return _worldPt; }
		}
	}
}
