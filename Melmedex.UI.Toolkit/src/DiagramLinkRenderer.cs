/*
 * Draws diagram links onto a Graphics, one path at a time. For each link path it picks a colour:
 * preview colours if an end object is shown as a preview, otherwise the first represented link's
 * own colour. It then strokes the path, and only if a path exists does it add an end marker and an
 * optional label near the end point. The link path's Path, EndPoint, Label and RepresentedLinks
 * are read throughout, so each path needs at least one represented link.
 */
namespace Melmedex.UI.Toolkit
{
	internal static class DiagramLinkRenderer
	{
		internal static void DrawLinks(DiagramLinkPathCollection linkPaths, Drawing.Graphics graphics)
		{
			foreach (var linkPath in linkPaths)
			{
				DrawLink(linkPath, graphics);
			}
		}

		/// <summary>
		/// Style, colour and base thickness all come from RepresentedLinks[0], even when several
		/// links share the path.
		/// </summary>
		private static void DrawLink(DiagramLinkPath linkPath, Drawing.Graphics graphics)
		{
			Melmedex.Utilities.Color color;
			var isPreview = false;
			var isHighlighted = false;
			IsLinkPathForPreview(linkPath, out isPreview, out isHighlighted);
			if (isPreview)
			{
				if (isHighlighted)
				{
					color = DiagramDrawingHelper.PreviewHighlightColor;
				}
				else 
				{
					color = DiagramDrawingHelper.PreviewColor;
				}
			}
			else
			{
				color = linkPath.RepresentedLinks[0].Color;
			}
			
			// A selected path is drawn 2 units thicker, so a base thickness of 1.5 becomes 3.5.
			var thickness = linkPath.RepresentedLinks[0].Thickness;
			if (linkPath.Selected)
			{
				thickness += 2;
			}
			// A false result means there is no Path. Skipping the end point here also keeps
			// DetermineEndPointBounds from reading a null Path.
			if(DrawLinkPath(linkPath, graphics, thickness, color))
			{
				DrawEndPoint(linkPath, graphics, color);
				
				if (linkPath.Label.Length != 0)
				{
					DrawLabel(linkPath, graphics, color);
				}
			}
		}
		
		/// <summary>
		/// Finding a previewing start object ends the loop at once. A previewing end object sets
		/// the flags but the loop goes on, so a later link's start object can still decide the
		/// result.
		/// </summary>
		private static void IsLinkPathForPreview(DiagramLinkPath linkPath, out bool isForPreview, out bool isHighlighted)
		{
			isForPreview = false;
			isHighlighted = false;
			foreach (var link in linkPath.RepresentedLinks)
			{
				IDiagramPreviewable startPreviewable = link.StartObject as IDiagramPreviewable;
				IDiagramPreviewable endPreviewable = link.EndObject as IDiagramPreviewable;
				
				if (startPreviewable != null && startPreviewable.ShowAsPreview)
				{
					isForPreview = true;
					if (startPreviewable.HighlightPreview)
					{
						isHighlighted = true;						
					}
					break;
				}
				else if (endPreviewable != null && endPreviewable.ShowAsPreview)
				{
					isForPreview = true;
					if (endPreviewable.HighlightPreview)
					{
						isHighlighted = true;						
					}
				}
			}
		}

		private static bool DrawLinkPath(DiagramLinkPath linkPath, Drawing.Graphics graphics, float thickness, Melmedex.Utilities.Color color)
		{
			if (linkPath.Path == null)
			{
				return false;
			}
			
			// Antialiasing is on only while the path is stroked; the end marker and label are
			// drawn after it is switched off.
			graphics.Antialiasing = true;
			
			var pen = new Drawing.Pen(color);
			pen.Width = thickness;
			graphics.DrawPath(pen, linkPath.Path);
			pen.Dispose();
			
			graphics.Antialiasing = false;			
			
			return true;
		}

		/// <summary>
		/// The end marker is sized from the last path segment. Any other LinkStyle value draws no
		/// marker.
		/// </summary>
		private static void DrawEndPoint(DiagramLinkPath linkPath, Drawing.Graphics graphics, Melmedex.Utilities.Color color)
		{
			var horizontal = false;
			var bounds = DetermineEndPointBounds(linkPath, out horizontal);
			switch (linkPath.RepresentedLinks[0].LinkStyle)
			{
				case DiagramLinkStyle.Arrow:
					DrawArrowEndPoint(bounds, horizontal, color, false, graphics);
					break;
					
				case DiagramLinkStyle.FilledArrow:
					DrawArrowEndPoint(bounds, horizontal, color, true, graphics);
					break;
					
				case DiagramLinkStyle.Circle:
					DrawCircleEndPoint(bounds, color, graphics);
					break;
					
				case DiagramLinkStyle.Square:
					DrawSquareEndPoint(bounds, color, graphics);
					break;
			}
		}
		
		/// <summary>
		/// The label is vertically centred on the end point, and its right edge sits 12 units left
		/// of it. For an end point of (200, 80) and a 40x14 label, x = 200 - 52 = 148 and y = 80 -
		/// 7 = 73.
		/// </summary>
		private static void DrawLabel(DiagramLinkPath linkPath, Drawing.Graphics graphics, Melmedex.Utilities.Color color)
		{
			var labelFont = new Drawing.Font("Arial", 10);
			var labelSize = graphics.MeasureString(linkPath.Label, labelFont);
			
			var x = linkPath.EndPoint.X - (labelSize.Width + 12);
			var y = linkPath.EndPoint.Y - labelSize.Height / 2;
			var bounds = new Drawing.RectangleF(x, y, labelSize.Width, labelSize.Height);
			
			var pen = new Drawing.Pen(color);
			graphics.FillRectangle(Drawing.Brushes.White, bounds);
			graphics.DrawText(pen, labelFont, bounds, linkPath.Label);
			pen.Dispose();
			
			labelFont.Dispose();
		}

		/// <summary>
		/// The Path must hold at least two points. The marker counts as vertical only when the last
		/// segment has no X change and some Y change; every other case, including a zero-length
		/// segment, counts as horizontal.
		/// </summary>
		private static Drawing.RectangleF DetermineEndPointBounds(DiagramLinkPath linkPath, out bool horizontal)
		{
			horizontal = true;
			
			var previousPoint = linkPath.Path.PathPoints[linkPath.Path.PointCount - 2];
			var endPoint = linkPath.EndPoint;
			
			var yDiff = endPoint.Y - previousPoint.Y;
			var xDiff = endPoint.X - previousPoint.X;
			if (yDiff != 0 && xDiff == 0)
			{
				horizontal = false;
			}

			var size = new Drawing.SizeF(8, 8);

			Drawing.RectangleF bounds;
			// The 8x8 box is offset by -7 along the direction of travel and -4 across it. For a
			// horizontal end at (100, 50) the box spans 93 to 101 in X and 46 to 54 in Y.
			if (horizontal)
			{
				bounds = new Drawing.RectangleF(Drawing.PointF.Offset(linkPath.EndPoint, -7, -4), size);
			}
			else
			{
				bounds = new Drawing.RectangleF(Drawing.PointF.Offset(linkPath.EndPoint, -4, -7), size);
			}
			
			return bounds;
		}
		
		private static void DrawCircleEndPoint(Drawing.RectangleF bounds, Melmedex.Utilities.Color color, Drawing.Graphics graphics)
		{
			var brush = new Drawing.SolidBrush(color);
			graphics.FillEllipse(brush, bounds);
			brush.Dispose();
		}
		
		private static void DrawSquareEndPoint(Drawing.RectangleF bounds, Melmedex.Utilities.Color color, Drawing.Graphics graphics)
		{
			var brush = new Drawing.SolidBrush(color);
			graphics.FillRectangle(brush, bounds);
			brush.Dispose();
		}
		
		/// <summary>
		/// The tip goes on the box's right edge when horizontal and its bottom edge when vertical.
		/// The tip and both base corners are shifted by 0.5 on one axis.
		/// </summary>
		private static void DrawArrowEndPoint(Drawing.RectangleF bounds, bool horizontal, Melmedex.Utilities.Color color, bool filled, Drawing.Graphics graphics)
		{
			var points = new Drawing.PointF[3];
			var xOffset = 0.5f;

			if (horizontal)
			{
				points[0] = new Drawing.PointF(bounds.Left, bounds.Top - xOffset);
				points[1] = new Drawing.PointF(bounds.Right, bounds.CenterPoint.Y - xOffset);			
				points[2] = new Drawing.PointF(bounds.Left, bounds.Bottom - xOffset);
			}
			else
			{
				points[0] = new Drawing.PointF(bounds.Left - xOffset, bounds.Top);	
				points[1] = new Drawing.PointF(bounds.CenterPoint.X - xOffset, bounds.Bottom);
				points[2] = new Drawing.PointF(bounds.Right - xOffset, bounds.Top);				
			}
			
			
			// The filled style draws a solid triangle. The open style draws only the two sides
			// that meet at the tip, with a 1.7-wide pen.
			if (filled)
			{
				var brush = new Drawing.SolidBrush(color);
				graphics.FillPolygon(brush, points);
				brush.Dispose();
			}
			else
			{
				var pen = new Drawing.Pen(color);
				pen.Width = 1.7f;
				graphics.DrawLine(pen, points[0], points[1]);
				graphics.DrawLine(pen, points[2], points[1]);
				pen.Dispose();
			}
		}
		
		private static void DrawHitBounds(DiagramLinkPath linkPath, Drawing.Graphics graphics)
		{
			graphics.DrawPath(Drawing.Pens.Red, linkPath.HitBounds);
		}
		
	}
}
