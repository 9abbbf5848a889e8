using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for DiagramOverlayCollection
	/// </summary>
	public class DiagramOverlayCollection : IEnumerable<DiagramOverlay>
	{
		private Diagram _owner;
		private List<DiagramOverlay> _overlays;
		
		internal DiagramOverlayCollection(Diagram owner)
		{
			_owner = owner;
			_overlays = new List<DiagramOverlay>();
		}
		
		/// <summary>
		/// The number of overlays in the collection
		/// </summary>
		public int Count
		{get {return _overlays.Count;}}
		
		/// <summary>
		/// Adds an overlay
		/// </summary>
		/// <param name="overlay">Overlay to add</param>
		public void Add(DiagramOverlay overlay)
		{
			BeginUpdate();
			
			// Adding does not check for duplicates or for an existing parent. An overlay added
			// twice appears twice in the list.
			_overlays.Add(overlay);
			overlay.InternalSetParentDiagram(_owner);
			
			CheckDiagramSize();
			RefreshDiagram();
			
			EndUpdate();
		}

		/// <summary>
		/// Removes an overlay
		/// </summary>
		/// <param name="overlay">Overlay to remove</param>
		public void Remove(DiagramOverlay overlay)
		{
			BeginUpdate();
			
			_overlays.Remove(overlay);
			overlay.InternalSetParentDiagram(null);
			
			CheckDiagramSize();
			RefreshDiagram();
			
			EndUpdate();
		}
		
		/// <summary>
		/// Clears all overlays
		/// </summary>
		public void Clear()
		{
			// Removal goes through a snapshot, because Remove changes the list being enumerated.
			// The outer update bracket batches the repaints from each removal.
			var tempList = new List<DiagramOverlay>(this);
			var length = tempList.Count;

			BeginUpdate();
			
			for (var i = 0; i < length; i++)
			{
				var overlay = tempList[i];
				Remove(overlay);
			}
			
			EndUpdate();
		}
		
		/// <summary>
		/// Returns the overlay at the specified index
		/// </summary>
		public DiagramOverlay this[int index]
		{
			get
			{
				return _overlays[index];
			}
		}
		
		/// <summary>
		/// Retrieves an enumerator
		/// </summary>
		public IEnumerator<DiagramOverlay> GetEnumerator()
		{
			return _overlays.GetEnumerator();
		}
		
		/// <summary>
		/// <b>Internal.</b> returns the overlay at the specified location.
		/// </summary>
		/// <param name="pt">Location to check</param>
		/// <returns>The overlay if any, null otherwise</returns>
		internal DiagramOverlay GetOverlayAtPoint(Drawing.PointF pt)
		{
			// Hit testing walks in reverse list order and returns the first visible match, which is the
			// frontmost overlay. BringToFront moves an overlay to the end, so that overlay is found
			// first.
			for (var i = _overlays.Count - 1; i >= 0; i--)
			{
				var overlay = _overlays[i];
				if (overlay.Bounds.Contains(pt) && overlay.Visible)
				{
					return overlay;
				}
			}
			
			return null;
		}
		
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private void BeginUpdate()
		{
			if (_owner != null)
			{
				_owner.BeginUpdate();
			}
		}

		private void EndUpdate()
		{
			if (_owner != null)
			{
				_owner.EndUpdate();
			}
		}

		private void CheckDiagramSize()
		{
			if (_owner != null)
			{
				_owner.Blocks.CheckDiagramSize();
			}
		}
		
		private void RefreshDiagram()
		{
			if (_owner != null)
			{
				// An empty rectangle is passed as the refresh region.
				_owner.RefreshRegion(new Drawing.RectangleF());
			}
		}
	}
}
