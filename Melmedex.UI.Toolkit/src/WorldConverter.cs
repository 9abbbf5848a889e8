using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Allows conversion from screen coordinates to user-defined world coordinates.
	/// </summary>
	public class WorldConverter
	{
		/// <summary>
		/// Converts using only the scale (elements 0 and 3) and translation (4 and 5) of the
		/// inverted matrix; rotation and shear terms are ignored.
		/// </summary>
		private Control _ctrl;
		private Matrix _matrix;
		
		/// <summary>
		/// Creates a WorldConverter for the given control from a matrix.
		/// </summary>
		/// <param name="ctrl">Control to create the converter for.</param>
		/// <param name="matrix">matrix to create the converter from.</param>
		public WorldConverter(Control ctrl, Matrix matrix)
		{
			_ctrl = ctrl;
			_matrix = matrix;
		}
		
		/// <summary>
		/// Converts a mouse event to a world mouse event, by adding the world coordinate to it.
		/// </summary>
		/// <param name="args">Event to convert.</param>
		/// <returns>Converted event.</returns>
		public WorldMouseEventArgs ConvertToWorldMouseEventArgs(MouseEventArgs args)
		{
			PointF ptf = TransformToWorldPoint(args.Location);
			return new WorldMouseEventArgs(args, ptf);
		}

		/// <summary>
		/// Converts a drag event to a world drag event, by adding the world coordinate to it.
		/// </summary>
		/// <param name="args">Event to convert.</param>
		/// <returns>Converted event.</returns>
		public WorldDragEventArgs ConvertToWorldDragEventArgs(DragEventArgs args)
		{
			// Drag events carry a global location, so it is first made client-relative to this
			// control before being transformed.
			Point ptt = _ctrl.PointToClient(args.GlobalLocation);
			PointF ptf = TransformToWorldPoint(ptt);
			return new WorldDragEventArgs(args, ptf);
		}
		
		/// <summary>
		/// Transforms a point to world coordinates
		/// </summary>
		/// <param name="point">Point to transform.</param>
		/// <returns>Transformed point.</returns>
		public PointF TransformToWorldPoint(PointF point)
		{
			// The matrix is inverted on every call. Example: matrix scale 2, offset 10 inverts to
			// scale 0.5, offset -5, so screen x 30 maps to world 10.
			float[] elem = Matrix.Invert(_matrix).Elements;
			float x = point.X * elem[0] + elem[4];
			float y = point.Y * elem[3] + elem[5];
			return new PointF(x,y);
		}
		
		/// <summary>
		/// Transforms a point to world coordinates
		/// </summary>
		/// <param name="x">Float to transform (x-component).</param>
		/// <param name="y">Float to transform (y-component).</param>
		/// <returns>Transformed point.</returns>
		public PointF TransformToWorldPoint(float x, float y)
		{
			return TransformToWorldPoint(new PointF(x,y));
		}
		
		/// <summary>
		/// Transforms a rectangle to world coordinates
		/// </summary>
		/// <param name="rect">Rectangle with integer coordinates to transform.</param>
		/// <returns>Transformed rectangle with truncated coordinates.</returns>
		public Rectangle TransformToWorldRect(Rectangle rect)
		{
			// The float result is truncated toward zero, so fractional world coordinates lose
			// their fraction rather than being rounded.
			return Rectangle.Truncate(TransformToWorldRect((RectangleF)rect));
		}
		
		/// <summary>
		/// Transforms a rectangle to world coordinates
		/// </summary>
		/// <param name="rect">Rectangle with float coordinates to transform.</param>
		/// <returns>Transformed rectangle.</returns>
		public RectangleF TransformToWorldRect(RectangleF rect)
		{
			PointF pt1 = TransformToWorldPoint(rect.Location);
			// Width and height are the difference of the transformed corners, so a negative scale
			// yields a negative width or height.
			PointF pt2 = TransformToWorldPoint(rect.BottomRightPoint);
			float width = pt2.X - pt1.X;
			float height = pt2.Y - pt1.Y;
			return new RectangleF(pt1.X, pt1.Y, width, height);
		}

		/// <summary>
		/// Transforms a size to world dimensions
		/// </summary>
		/// <param name="size">Size to transform.</param>
		/// <returns>Transformed size.</returns>
		public SizeF TransformToWorldSize(Size size)
		{
			return TransformToWorldSize((SizeF)size);
		}
		
		/// <summary>
		/// Transforms a size to world dimensions
		/// </summary>
		/// <param name="size">Size to transform.</param>
		/// <returns>Transformed size.</returns>
		public SizeF TransformToWorldSize(SizeF size)
		{
			// A size is the rectangle at the origin, so translation cancels out and only the scale
			// applies.
			return TransformToWorldRect(new RectangleF(PointF.Empty, size)).Size;
		}

		/// <summary>
		/// Transforms a point to user coordinates.
		/// </summary>
		/// <param name="point">Point to transform.</param>
		/// <returns>Transformed point.</returns>
		public PointF TransformFromWorldPoint(PointF point)
		{
			float[] elem = Matrix.Invert(_matrix).Elements;
			// Undoes TransformToWorldPoint with the same inverted elements; a zero scale element
			// divides by zero and gives infinity or NaN.
			float x = (point.X - elem[4]) / elem[0];
			float y = (point.Y - elem[5]) / elem[3];
			return new PointF(x,y);
		}
		
		/// <summary>
		/// Transforms a rectangle to user coordinates.
		/// </summary>
		/// <param name="rect">Rectangle to transform.</param>
		/// <returns>Transformed rectangle.</returns>
		public RectangleF TransformFromWorldRect(RectangleF rect)
		{
			PointF pt1 = TransformFromWorldPoint(rect.Location);
			PointF pt2 = TransformFromWorldPoint(rect.BottomRightPoint);
			float width = pt2.X - pt1.X;
			float height = pt2.Y - pt1.Y;
			return new RectangleF(pt1.X, pt1.Y, width, height);
		}
		
		/// <summary>
		/// Transforms a size to user dimensions.
		/// </summary>
		/// <param name="size">Size to transform.</param>
		/// <returns>Transformed size.</returns>
		public SizeF TransformFromWorldSize(SizeF size)
		{
			return TransformFromWorldRect(new RectangleF(PointF.Empty, size)).Size;
		}
	}
}
