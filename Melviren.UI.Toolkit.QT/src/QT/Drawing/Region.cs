using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using QTProxy = Melmedex.UI.Toolkit.QTC;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Describes the interior of a graphics shape composed of rectangles and paths.
	/// </summary>
	public class Region: DisposableObject, Interfaces.Drawing.IRegion
	{
		#region Private Fields
		/// <summary>
		/// Private Fields.
		/// </summary>
		private IntPtr _pRegion;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a Region.
		/// </summary>
		public Region()
		{
			// Starts as an empty native region.
			_pRegion = QTProxy.Drawing.Region.new_melviren_qt_Region(_deletedDel);
			InitializeDisposableObject();
		}

		/// <summary>
		/// Initializes a new instance of the Region class using path.
		/// </summary>
		/// <param name="path"></param>
		public Region(Interfaces.Drawing.IGraphicsPath path)
		{
			GraphicsPath gPath = path as GraphicsPath;

			// A null or foreign IGraphicsPath has no native path to build from and is rejected.
			if(gPath == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
			}

			// The path handle comes before _deletedDel here, unlike in the other constructors.
			_pRegion = QTProxy.Drawing.Region.new_melviren_qt_Region_fromGraphicsPath(gPath.InternalObject, _deletedDel);

			InitializeDisposableObject();
		}
		#endregion

		#region Destructor
		~Region()
		{
            // On the finalizer path, Dispose(false) still frees the native region.
            Dispose(false);
		}
		#endregion

		#region Public Methods and properties
		/// <summary>
		/// Test whether the specified point is contained within this Region.
		///  Returns true if the specified point is contained within this Region; otherwise, false.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public bool Contains(Point point)
		{
			bool contains;
			QTProxy.Drawing.Region.melviren_qt_Region_containsPoint(_pRegion, point, out contains);
			return contains;
		}

		/// <summary>
		/// Test whether the specified point is contained within this Region.
		/// Returns true if the specified point is contained within this Region; otherwise, false.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public bool Contains(PointF point)
		{
			bool contains;
			QTProxy.Drawing.Region.melviren_qt_Region_containsPointF(_pRegion, point, out contains);
			return contains;
		}

        /// <summary>
        /// Gets a rectangle that bounds the Region.
        /// </summary>
        /// <param name="graphics"></param>
        /// <returns></returns>
        public RectangleF GetBounds(Interfaces.Drawing.IGraphics graphics)
		{
			// Bounds come from the native region in float coordinates.
			CheckDisposed();

			RectangleF bounds;
			QTProxy.Drawing.Region.melviren_qt_Region_getBounds(_pRegion, out bounds);
			return bounds;
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a Region that represents 
		/// the union of this Region and the rectangle specified.
		/// </summary>
		/// <param name="rect"></param>
		public void Union(Rectangle rect)
		{
			// Every Union, Intersect and Xor passes the current handle in and writes the native
			// result back into _pRegion. A handle taken from InternalObject before the call may
			// not refer to the result; read it again afterwards.
			QTProxy.Drawing.Region.melviren_qt_Region_unionRectangle(_pRegion, rect, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a Region that represents 
		/// the union of this Region and the rectangle specified.
		/// </summary>
		/// <param name="rect"></param>
		public void Union(RectangleF rect)
		{
			// Same as the Rectangle overload, with fractional coordinates.
			QTProxy.Drawing.Region.melviren_qt_Region_unionRectangleF(_pRegion, rect, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a Region that represents 
		/// the union of this Region and the region specified.
		/// </summary>
		/// <param name="region"></param>
		public void Union(Interfaces.Drawing.IRegion region)
		{
			Region ncRegion = region as Region;

			// Only this toolkit's Region has a native handle; null or another IRegion throws
			// ArgumentException. The same check guards Intersect and Xor.
			if(ncRegion == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect Region type.");
			}

			// The other region is read through InternalObject, and only _pRegion is reassigned;
			// the argument keeps its own handle.
			QTProxy.Drawing.Region.melviren_qt_Region_unionRegion(_pRegion, ncRegion.InternalObject, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a Region that represents 
		/// the union of this Region and the path specified.
		/// </summary>
		/// <param name="path"></param>
		public void Union(Interfaces.Drawing.IGraphicsPath path)
		{
			GraphicsPath ncPath = path as GraphicsPath;

			// Null or a foreign IGraphicsPath is rejected the same way.
			if(ncPath == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect Region type.");
			}

			QTProxy.Drawing.Region.melviren_qt_Region_unionGraphicsPath(_pRegion, ncPath.InternalObject, out _pRegion);
		}
		
		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the intersection of this Region with the specified rectangle.
		/// </summary>
		/// <param name="rect"></param>
		public void Intersect(Rectangle rect)
		{
			// Intersection follows the same in-and-out handle pattern as Union.
			QTProxy.Drawing.Region.melviren_qt_Region_intersectRectangle(_pRegion, rect, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the intersection of this Region with the specified rectangle.
		/// </summary>
		/// <param name="rect"></param>
		public void Intersect(RectangleF rect)
		{
			QTProxy.Drawing.Region.melviren_qt_Region_intersectRectangleF(_pRegion, rect, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the intersection of this Region with the specified region.
		/// </summary>
		/// <param name="region"></param>
		public void Intersect(Interfaces.Drawing.IRegion region)
		{
			Region ncRegion = region as Region;

			if(ncRegion == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect Region type.");
			}

			QTProxy.Drawing.Region.melviren_qt_Region_intersectRegion(_pRegion, ncRegion.InternalObject, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the intersection of this Region with the specified path.
		/// </summary>
		/// <param name="path"></param>
		public void Intersect(Interfaces.Drawing.IGraphicsPath path)
		{
			GraphicsPath ncPath = path as GraphicsPath;

			if(ncPath == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect Region type.");
			}

			QTProxy.Drawing.Region.melviren_qt_Region_intersectGraphicsPath(_pRegion, ncPath.InternalObject, out _pRegion);
		}
		
		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the to exclusive-OR this Region and the specified rectangle.
		/// </summary>
		/// <param name="rect"></param>
		public void Xor(Rectangle rect)
		{
			// Exclusive-OR keeps the area covered by exactly one of the two shapes.
			QTProxy.Drawing.Region.melviren_qt_Region_xorRectangle(_pRegion, rect, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the to exclusive-OR this Region and the specified rectangle.
		/// </summary>
		/// <param name="rect"></param>
		public void Xor(RectangleF rect)
		{
			QTProxy.Drawing.Region.melviren_qt_Region_xorRectangleF(_pRegion, rect, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the to exclusive-OR of this Region and the specified Region.
		/// </summary>
		/// <param name="region"></param>
		public void Xor(Interfaces.Drawing.IRegion region)
		{
			Region ncRegion = region as Region;

			if(ncRegion == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect Region type.");
			}

			QTProxy.Drawing.Region.melviren_qt_Region_xorRegion(_pRegion, ncRegion.InternalObject, out _pRegion);
		}

		/// <summary>
		/// Updates the internal pointer of this Region to a 
		/// Region that represents the to exclusive-OR of this Region and the specified path.
		/// </summary>
		/// <param name="path"></param>
		public void Xor(Interfaces.Drawing.IGraphicsPath path)
		{
			GraphicsPath ncPath = path as GraphicsPath;

			if(ncPath == null)
			{
				throw new ArgumentException("Type mismatch. Incorrect Region type.");
			}

			QTProxy.Drawing.Region.melviren_qt_Region_xorGraphicsPath(_pRegion, ncPath.InternalObject, out _pRegion);
		}

		/// <summary>
		/// Gets a Region object.
		/// </summary>
		internal IntPtr InternalObject
		{
			get
			{               
				// No CheckDisposed here, unlike the other wrappers; once MarkDisposed has run this
				// is IntPtr.Zero.
				return _pRegion;
			}
		}
		#endregion

		#region DisposableObject implementation
		protected override IntPtr InternalQtDisposableObject
		{
            get { return _pRegion; }
		}

        protected override void MarkDisposed()
        {
            _pRegion = IntPtr.Zero;
        }

		protected override void Dispose(bool explicitCall)
		{
			if (IsDisposed)
				return;

			// Frees whatever handle the last set operation left in _pRegion.
			QTProxy.Drawing.Region.delete_melviren_qt_Region(_pRegion);

            base.Dispose(explicitCall);
		}
		#endregion
	}
}
