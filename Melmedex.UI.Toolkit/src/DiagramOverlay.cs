using System;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for DiagramOverlay
	/// </summary>
	public abstract class DiagramOverlay
	{
		private Diagram _owner;
		private object _tag;
		private bool _visible;

		public event DragEventDelegate DragEnter;
		public event EventDelegate DragLeave;
		public event DragEventDelegate DragMove;
		public event EventDelegate MouseEnter;
		public event EventDelegate MouseLeave;
		public event MouseEventDelegate MouseMove;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public DiagramOverlay()
		{
			_visible = true;
		}
		
		/// <summary>
		/// User-defined value attached to overlay
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Is the overlay visible
		/// </summary>
		public bool Visible
		{
			get	{ return _visible; }
			set
			{
				// Only a real change in visibility repaints the overlay's bounds.
				if (value != Visible)
				{
					_visible = value;	
					MarkOverlayDirty();
				}
			}
		}
		
		/// <summary>
		/// The diagram that the overlay belongs to
		/// </summary>
		public Diagram ParentDiagram
		{get {return _owner;}}
		
		/// <summary>
		/// Bounds of the overlay
		/// </summary>
		public abstract Drawing.RectangleF Bounds
		{get;}

		/// <summary>
		/// Brings the overlay to the front of the overlay collection
		/// </summary>
		public void BringToFront()
		{
			Diagram diagram = ParentDiagram;
			if (diagram == null)
			{
				return;
			}
			
			// Remove followed by Add moves the overlay to the end of the collection. The update
			// bracket keeps this from causing an intermediate repaint.
			diagram.BeginUpdate();
			diagram.Overlays.Remove(this);
			diagram.Overlays.Add(this);
			diagram.EndUpdate();
		}
		
		internal void InternalSetParentDiagram(Diagram value)
		{
			if (ParentDiagram == value)
			{
				return;
			}
			
			_owner = value;
			
			// Bounds is invalidated only on the new owner. Detaching from a diagram requests no
			// repaint here.
			if (_owner != null)
			{
				_owner.Invalidate(Drawing.Rectangle.Truncate(Bounds));	
			}
		}
		
		internal void ProcessPaint(Drawing.Graphics graphics)
		{
			OnPaint(graphics);
		}
		
		internal void ProcessDragEnter(WorldDragEventArgs args)
		{
			OnDragEnter(args);
		}
		
		internal void ProcessDragLeave(WorldDragEventArgs args)
		{
			OnDragLeave(args);
		}
		
		internal void ProcessDragMove(WorldDragEventArgs args)
		{
			OnDragMove(args);
		}
		
		internal void ProcessMouseEnter(EventArgs args)
		{
			OnMouseEnter(args);
		}
		
		internal void ProcessMouseLeave(EventArgs args)
		{
			OnMouseLeave(args);
		}
		
		internal void ProcessMouseMove(WorldMouseEventArgs args)
		{
			OnMouseMove(args);
		}

		/// <summary>
		/// Overlay should paint itself
		/// </summary>
		/// <param name="graphics">Graphics to paint overlay on</param>
		protected abstract void OnPaint(Drawing.Graphics graphics);

		/// <summary>
		/// Notifies the overlay of a DragEnter
		/// </summary>
		protected virtual void OnDragEnter(WorldDragEventArgs args)
		{
			if (DragEnter != null)
			{
				DragEnter(this, args.DragEventArgs);
			}
		}
		
		/// <summary>
		/// Notifies the overlay of a DragLeave
		/// </summary>
		protected virtual void OnDragLeave(WorldDragEventArgs args)
		{
			if (DragLeave != null)
			{
				// The drag arguments are not forwarded for a drag leave. Handlers receive empty
				// event arguments.
				DragLeave(this, new EventArgs());
			}
		}
		
		/// <summary>
		/// Notifies the overlay of a DragMove
		/// </summary>
		protected virtual void OnDragMove(WorldDragEventArgs args)
		{
			if (DragMove != null)
			{
				DragMove(this, args.DragEventArgs);
			}
		}
		
		/// <summary>
		/// Notifies the overlay of a MouseEnter
		/// </summary>
		protected virtual void OnMouseEnter(EventArgs args)
		{
			if (MouseEnter != null)
			{
				MouseEnter(this, args);
			}
		}

		/// <summary>
		/// Notifies the overlay of a MouseLeave
		/// </summary>
		protected virtual void OnMouseLeave(EventArgs args)
		{
			if (MouseLeave != null)
			{
				MouseLeave(this, args);
			}
		}
		
		/// <summary>
		/// Notifies the overlay of a MouseMove
		/// </summary>
		protected virtual void OnMouseMove(WorldMouseEventArgs args)
		{
			if (MouseMove != null)
			{
				MouseMove(this, args.MouseEventArgs);
			}
		}
		
		/// <summary>
		/// Causes an overlay refresh
		/// </summary>
		protected void MarkOverlayDirty()
		{
			if (ParentDiagram != null)
			{
				ParentDiagram.RefreshRegion(Bounds);
			}
		}
	}
}
