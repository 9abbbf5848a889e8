using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Represents the collection of <see cref="DiagramRow"/> in a <see cref="Diagram"/>.
	/// </summary>
	public class DiagramRowCollection : IEnumerable<DiagramRow>
	{
		private Diagram _diagram;
		private List<DiagramRow> _rows;
		
		internal DiagramRowCollection(Diagram diagram)
		{
			_diagram = diagram;
			_rows = new List<DiagramRow>();
		}
		
		/// <summary>
		/// Returns the number of <see cref="DiagramRow"/> in the collection
		/// </summary>
		public int Count
		{get {return _rows.Count;}}

		/// <summary>
		/// Return the index of a given <see cref="DiagramRow"/>
		/// </summary>
		/// <param name="row">Row in which to return the index of</param>
		/// <returns>The index of the row</returns>
		public int IndexOf(DiagramRow row)
		{
			return _rows.IndexOf(row);
		}
		
		/// <summary>
		/// Returns the <see cref="DiagramRow"/> at specified index 
		/// </summary>
		public DiagramRow this[int index]
		{
			get
			{
				return _rows[index];
			}
		}
		
		/// <summary>
		/// Retrieves an enumerator
		/// </summary>
		public IEnumerator<DiagramRow> GetEnumerator()
		{
			return _rows.GetEnumerator();
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();			
		}
		
		internal void Add(DiagramRow row)
		{
			_rows.Add(row);
		}
		
		internal void Insert(int index, DiagramRow row)
		{
			_rows.Insert(index, row);
		}
		
		internal void RemoveAt(int index)
		{
			_rows.RemoveAt(index);
		}
		
		internal DiagramRow GetRowAtPoint(Drawing.PointF point)
		{
			var rowIndex = IndexOfRowAtPoint(point);
			if (rowIndex < 0)
			{
				return null;
			}
			
			return _rows[rowIndex];
		}
		
		/// <summary>
		/// A binary search that assumes rows are stored top to bottom without overlap. It returns
		/// -1 when the point lies above, below or in a gap between rows.
		/// </summary>
		internal int IndexOfRowAtPoint(Drawing.PointF point)
		{
			var start = 0;
			var end = _rows.Count - 1;
			
			while (start <= end)
			{
				var mid = (start + end) / 2;
				var row = _rows[mid];
				var top = row.Location.Y;
				var bottom = top + row.Height;

				if (point.Y > bottom)
				{
					start = mid + 1;
				}
				else if (point.Y < top)
				{
					end = mid - 1;
				}
				else
				{
					return mid;
				}
			}
			
			return -1;
		}
	}
}
