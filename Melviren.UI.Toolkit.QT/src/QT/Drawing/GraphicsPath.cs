namespace Melmedex.UI.Toolkit.QT.Drawing
{
    using System;
    using Drawing = Melmedex.UI.Toolkit.Drawing;
    using Interfaces = Melmedex.UI.Toolkit.Interfaces;
    using QT = Melmedex.UI.Toolkit.QT;
    using QTC = Melmedex.UI.Toolkit.QTC;

    /// <summary>
    /// Defines the <see cref="GraphicsPath" />.
    /// </summary>
    public class GraphicsPath : DisposableObject, Interfaces.Drawing.IGraphicsPath, ICloneable
    {
        #region Private variables
        /// <summary>
        /// Defines the path.
        /// </summary>
        private IntPtr _pPath;

        /// <summary>
        /// Defines the _tag.
        /// </summary>
        private object _tag;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsPath"/> class.
        /// </summary>
        public GraphicsPath() : base()
        {
            // _deletedDel comes from DisposableObject and is handed to the native constructor.
            // _pPath is assigned before InitializeDisposableObject, so from then on
            // InternalQtDisposableObject returns the native path rather than zero.
            _pPath = QTC.Drawing.GraphicsPath.new_melviren_qt_GraphicsPath(_deletedDel);
            InitializeDisposableObject();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsPath"/> class.
        /// This is used by the Clone method.
        /// </summary>
        /// <param name="path">The path<see cref="GraphicsPath"/>.</param>
        private GraphicsPath(GraphicsPath path) : base()
        {
            // The native side builds the copy from the source pointer. Clone checks disposal
            // first, because InternalObject itself does not and would pass zero for a disposed
            // source.
            _pPath = QTC.Drawing.GraphicsPath.clone_melviren_qt_GraphicsPath(_deletedDel, path.InternalObject);
            InitializeDisposableObject();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="GraphicsPath"/> class.
        /// </summary>
        ~GraphicsPath()
        {
            // Releases the native path when the object is collected without an explicit Dispose.
            // False marks the call as coming from the finalizer rather than the user.
            Dispose(false);
        }
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Gets or sets associated data.
        /// </summary>
        public object Tag
        {
            // Tag is purely managed and skips CheckDisposed, so it stays readable after disposal.
            get
            {
                return _tag;
            }

            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Gets the current end of line coordinates.
        /// </summary>
        public Drawing.PointF CurrentPoint
        {
            get
            {
                CheckDisposed();
                return QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_getCurrentPosition(_pPath);
            }
        }

        /// <summary>
        /// get path points.
        /// </summary>
        /// <returns>returns the point using GetPoints.</returns>
        public Drawing.PointF[] PathPoints
        {
            get
            {
                CheckDisposed();
                IntPtr ptr = QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_getPathPoints(_pPath);
                // The native buffer is copied into a managed array and freed at once. The returned
                // array does not follow later changes to the path.
                var pts = QT.CustomMarshalers.PointFArray.MarshalNativeToManaged(ptr) as Drawing.PointF[];
                QT.CustomMarshalers.PointFArray.CleanUpNativeData(ptr);

                return pts;
            }
        }

        /// <summary>
        /// gets teh path types for this path.
        /// </summary>
        /// <returns>returns gets the path types</returns>
        public Drawing.PathPointType[] PathTypes
        {
            get
            {
                CheckDisposed();
                IntPtr ptr = QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_getPathTypes(_pPath);
                // Same copy-then-free rule as PathPoints; ptr must not be read after cleanup.
                Drawing.PathPointType[] intTypes = QT.CustomMarshalers.IntegerArray.MarshalNativeToManaged(ptr) as Drawing.PathPointType[];
                QT.CustomMarshalers.IntegerArray.CleanUpNativeData(ptr);

                return intTypes;
            }
        }

        /// <summary>
        /// gets number of points in this path
        /// </summary>
        /// <returns>returns the number of points in this path</returns>
        public int PointCount
        {
            get
            {
                CheckDisposed();
                int count;
                // Filled through the out parameter by the native call; its initial value is never
                // used.
                QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_getPointCount(_pPath, out count);
                return count;
            }
        }
        #endregion

        #region Public members
        /// <summary>
        /// check if given point is part of this path or not.
        /// </summary>
        /// <param name="pt">point to check</param>
        /// <returns>true of false.</returns>
        public bool Contains(Drawing.PointF pt)
        {
            CheckDisposed();
            bool contains;
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_Contains(_pPath, pt, out contains);
            return contains;
        }

        /// <summary>
        /// gets the rectangle corresponding to the bounds of the path.
        /// </summary>
        /// <returns>All the points of the path should lie within this rectangle</returns>
        public Drawing.RectangleF GetBounds()
        {
            CheckDisposed();
            Drawing.RectangleF boundRect;
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_GetBounds(_pPath, out boundRect);
            return boundRect;
        }

        /// <summary>
        /// reverses the path.
        /// </summary>
        public void Reverse()
        {
            CheckDisposed();
            IntPtr newPath;
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_Reverse(_pPath, out newPath);

            // The native call hands back a path pointer through newPath, and that pointer becomes
            // this object's path. Anything that kept an earlier InternalObject value must read it
            // again after this call.
            _pPath = newPath;
        }

        /// <summary>
        /// transforms a path by first applying teh matrix and then take the bound rect.
        /// </summary>
        /// <param name="matrix">transforms the path using this matrix</param>
        public void Transform(Drawing.Matrix matrix)
        {
            CheckDisposed();
            IntPtr newPath;
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_Transform(_pPath, QT.UtilityFunctions.DrawingFunctions.ConvertMelvirenMatrix(matrix), out newPath);
            // Same replacement as Reverse: _pPath is whatever the native transform returns.
            _pPath = newPath;
        }

        /// <summary>
        /// adds an elliptical arc to the path.
        /// </summary>
        /// <param name="rect">rectangle to define the arc bounds</param>
        /// <param name="startAngle">starts at this angle</param>
        /// <param name="sweepAngle">moving cloclwise until the sweep angle.</param>
        public void AddArc(Drawing.Rectangle rect, float startAngle, float sweepAngle)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddArc(_pPath, rect, startAngle, sweepAngle);
        }

        /// <summary>
        /// adds an elliptical arc to the path, where points have sub pixel accuracy
        /// </summary>
        /// <param name="rect">rectangle to define the arc bounds</param>
        /// <param name="startAngle">starts at this angle</param>
        /// <param name="sweepAngle">moving cloclwise until the sweep angle.</param>
        public void AddArc(Drawing.RectangleF rect, float startAngle, float sweepAngle)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddArcF(_pPath, rect, startAngle, sweepAngle);
        }

        /// <summary>
        /// adds a cubic bezier to the path. to create a closed figure set control point 1 and 2 to same as starting/ending point.
        /// </summary>
        /// <param name="pt1">starting point</param>
        /// <param name="pt2">first control point</param>
        /// <param name="pt3">second control point</param>
        /// <param name="pt4">ending point</param>
        public void AddBezier(Drawing.Point pt1, Drawing.Point pt2, Drawing.Point pt3, Drawing.Point pt4)
        {
            CheckDisposed();
            // Only a float native entry exists, so integer points are widened to PointF first.
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddBezierF(
                _pPath, (Drawing.PointF)pt1, (Drawing.PointF)pt2, (Drawing.PointF)pt3, (Drawing.PointF)pt4);
        }

        /// <summary>
        /// adds a cubic bezier to the path. to create a closed figure set control point 1 and 2 to same as starting/ending point.
        /// </summary>
        /// <param name="pt1">starting point</param>
        /// <param name="pt2">first control point</param>
        /// <param name="pt3">second control point</param>
        /// <param name="pt4">ending point</param>
        public void AddBezier(Drawing.PointF pt1, Drawing.PointF pt2, Drawing.PointF pt3, Drawing.PointF pt4)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddBezierF(_pPath, pt1, pt2, pt3, pt4);
        }

        /// <summary>
        /// adds an ellipse to the path
        /// </summary>
        /// <param name="rect">bounds of the ellipse</param>
        public void AddEllipse(Drawing.Rectangle rect)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddEllipse(_pPath, rect);
        }

        /// <summary>
        /// adds an ellipse to the path
        /// </summary>
        /// <param name="rect">bounds of the ellipse</param>
        public void AddEllipse(Drawing.RectangleF rect)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddEllipseF(_pPath, rect);
        }

        /// <summary>
        /// adds a line from the end of previous line, arc or bezier to the passed coordinates
        /// </summary>
        /// <param name="pt1">point to be added</param>
        /// <param name="pt2">point to be added</param>
        public void AddLine(Drawing.Point pt1, Drawing.Point pt2)
        {
            CheckDisposed();
            // Integer lines have their own native entry, unlike AddBezier, so no conversion
            // happens here.
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddLine(_pPath, pt1, pt2);
        }

        /// <summary>
        /// adds a line from the end of previous line, arc or bezier to the passed coordinates
        /// </summary>
        /// <param name="pt1">point to be added</param>
        /// <param name="pt2">point to be added</param>
        public void AddLine(Drawing.PointF pt1, Drawing.PointF pt2)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddLineF(_pPath, pt1, pt2);
        }

        /// <summary>
        /// adds a path to the existing path.
        /// </summary>
        /// <param name="path">path to be added</param>
        /// <param name="connected">bool parameter to specify whether to create a dashed or solid line while mergeing</param>
        public void AddPath(Interfaces.Drawing.IGraphicsPath path, bool connected)
        {
            CheckDisposed();
            GraphicsPath graphicsPath = path as GraphicsPath;
            if (null == graphicsPath)
            {
                throw new ArgumentException("Type mismatch. Incorrect GraphicsPath type.");
            }

            // The type check above guarantees the other object is this toolkit's GraphicsPath, so
            // its field can be read directly.
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddPath(_pPath, graphicsPath._pPath, connected);
        }

        /// <summary>
        /// Adds a polygon to the path
        /// </summary>
        /// <param name="points">array of passed coordinates</param>
        public void AddPolygon(Drawing.Point[] points)
        {
            CheckDisposed();
            // The length travels with the array. An empty array passes 0, and a null array throws
            // NullReferenceException before the native call.
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddPolygon(_pPath, points, points.Length);
        }

        /// <summary>
        /// Adds a polygon to the path
        /// </summary>
        /// <param name="points">array of passed coordinates</param>
        public void AddPolygon(Drawing.PointF[] points)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddPolygonF(_pPath, points, points.Length);
        }

        /// <summary>
        /// adds a rectangle to the path.
        /// </summary>
        /// <param name="rect">bounds of the rectangle</param>
        public void AddRectangle(Drawing.Rectangle rect)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddRectangle(_pPath, rect);
        }

        /// <summary>
        /// adds a rectangle to the path.
        /// </summary>
        /// <param name="rect">bounds of the rectangle</param>
        public void AddRectangle(Drawing.RectangleF rect)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddRectangleF(_pPath, rect);
        }

        /// <summary>
        /// adds a rounded rectangle to the path.
        /// </summary>
        /// <param name="rect">bounds of the rectangle</param>
        /// <param name="cornerRadius">raduis of the corners.</param>
        public void AddRoundedRectangle(Drawing.Rectangle rect, int cornerRadius)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddRoundedRectangle(_pPath, rect, cornerRadius);
        }

        /// <summary>
        /// adds a rounded rectangle to the path.
        /// </summary>
        /// <param name="rect">bounds of the rectangle</param>
        /// <param name="cornerRadius">raduis of the corners.</param>
        public void AddRoundedRectangle(Drawing.RectangleF rect, float cornerRadius)
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddRoundedRectangleF(_pPath, rect, cornerRadius);
        }

        /// <summary>
        /// adds a string to the path to draw.
        /// </summary>
        /// <param name="text">string to be added</param>
        /// <param name="font">font to be used.</param>
        /// <param name="pt">location to start drawing</param>
        public void AddText(string text, Interfaces.Drawing.IFont font, Drawing.PointF pt)
        {
            CheckDisposed();
            // The native call takes the font and point before the text, unlike this method's
            // parameter order.
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_AddText(_pPath, ((Font)font).InternalObject, pt, text);
        }

        /// <summary>
        /// creates a new figure, without closing the current one
        /// </summary>
        public void StartFigure()
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_StartFigure(_pPath);
        }

        /// <summary>
        /// Creates a closed figure by drawing a line from the current point ot the starting point of the current figure
        /// </summary>
        public void CloseFigure()
        {
            CheckDisposed();
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_CloseFigure(_pPath);
        }

        /// <summary>
        /// clones a graphics path.
        /// </summary>
        /// <returns>returns a new clone of the graphics path.</returns>
        public object Clone()
        {
            CheckDisposed();
            // The clone owns its own native path and has to be disposed on its own.
            return new GraphicsPath(this);
        }

        /// <summary>
        /// Coverts a path into multiple linear paths.
        /// </summary>
        public void Flatten()
        {
            CheckDisposed();
            IntPtr newPath;
            QTC.Drawing.GraphicsPath.melviren_qt_GraphicsPath_Flatten(_pPath, out newPath);

            // Same replacement as Reverse: the flattened result becomes this object's path.
            _pPath = newPath;
        }
        #endregion

        #region Internal members
        /// <summary>
        /// Gets the internal graphics object
        /// </summary>
        internal IntPtr InternalObject
        {
            // Unlike most members this skips CheckDisposed, so once MarkDisposed has run it
            // returns IntPtr.Zero.
            get { return _pPath; }
        }

        /// <summary>
        /// Gets an internal pointer to the disposable object.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pPath;
            }
        }

        /// <summary>
        /// Marks the object as disposed. This is called by process PendingDisposableActions in DisposableObject class.
        /// </summary>
        protected override void MarkDisposed()
        {
            // Only clears the managed pointer; no native delete happens here.
            _pPath = IntPtr.Zero;
        }

        /// <summary>
        /// Dispose the native object.
        /// </summary>
        /// <param name="explicitCall">Explicit call true represents if the call is from the user.</param>
        protected override void Dispose(bool explicitCall)
        {
            // This guard covers repeated calls and a finalizer run after an explicit Dispose, so
            // the native path is deleted once.
            if (IsDisposed)
            {
                return;
            }

            // The delete reads _pPath, so it runs before base.Dispose handles the managed side of
            // disposal.
            QTC.Drawing.GraphicsPath.delete_melviren_qt_GraphicsPath(_pPath);
            base.Dispose(explicitCall);
        }
        #endregion
    }
}
