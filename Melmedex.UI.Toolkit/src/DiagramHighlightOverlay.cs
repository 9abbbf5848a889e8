using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>A DiagramOverlay-derived class that highlights a specified region in a diagram</summary>
    public class DiagramHighlightOverlay : DiagramOverlay
    {
		RectangleF _bounds;
		/// <summary>
		/// When true, _bounds is stored in client coordinates and turned into world coordinates
		/// each time it is read, so it follows scrolling and zoom.
		/// </summary>
		bool _areClientCoords;
		Color _color;
		Color _backColor;
		DashStyle _dashStyle;
		string _text;

		public DiagramHighlightOverlay( RectangleF bounds, bool areClientCoords, Color color )
        {
			_bounds = bounds;
			_areClientCoords = areClientCoords;
			_color = color;
			// Transparent means no fill is drawn; OnPaint tests for exactly this value.
			_backColor = Utilities.Palette.Transparent;
			_dashStyle = DashStyle.Dot;
			_text = string.Empty;
        }

		/// <summary>Gets or sets the color of the border</summary>
		public Color Color
		{
			get { return _color; }
			set
			{
				// The equality check skips needless repaints when a value is set to what it
				// already is.
				if ( value != this.Color )
				{
					_color = value;
					MarkOverlayDirty();
				}
			}
		}

		/// <summary>Gets or sets the color of the background color</summary>
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				if ( value != this.BackColor )
				{
					_backColor = value;
					MarkOverlayDirty();
				}
			}
		}

		/// <summary>Gets or sets the dash style to use to draw the border</summary>
		public DashStyle DashStyle
		{
			get { return _dashStyle; }
			set
			{
				if ( value != this.DashStyle )
				{
					_dashStyle = value;
					MarkOverlayDirty();
				}
			}
		}

		/// <summary>Gets or sets the text to draw</summary>
		public string Text
		{
			get { return _text; }
			set
			{
				// A null text is stored as an empty string, so Text.Length in OnPaint is never
				// read on null.
				if ( value == null )
				{
					value = string.Empty;
				}

				if ( value != this.Text )
				{
					_text = value;
					MarkOverlayDirty();
				}
			}
		}

		/// <summary>Gets the bounds of the highlight item in world coordinates</summary>
		public override RectangleF Bounds
		{
			get
			{
				// ParentDiagram has to be set by this point, which means the overlay must already
				// belong to a diagram.
				if ( _areClientCoords )
				{
					return ParentDiagram.WorldConverter.TransformToWorldRect( _bounds ); 
				}

				return _bounds;
			}
		}

		/// <summary>When overriden, allows a class the opportunity to draw an overlay</summary>
		/// <param name="graphics">The graphics object in which to draw</param>
		protected override void OnPaint( Graphics graphics )
		{
			// Antialiasing is switched off again at the end because the Graphics is shared with
			// other drawing.
			graphics.Antialiasing = true;

			// fill the rect if we need to
			if ( BackColor != Utilities.Palette.Transparent )
			{
				SolidBrush brush = new SolidBrush( BackColor );
				graphics.FillRectangle( brush, Bounds );
				brush.Dispose();
			}

			// draw any text if we need to
			if ( Text.Length != 0 )
			{
				// Text is drawn before the border, so the border is drawn over any text that
				// overlaps it.
				DrawText( graphics );
			}

			// border
			Pen pen = new Pen( _color );
			pen.DashStyle = DashStyle;
			pen.Width = 2;
			graphics.DrawRectangle( pen, Bounds );
			pen.Dispose();

			graphics.Antialiasing = false;
		}

		/// <summary>
		/// Draws the text within the bounds of this overlay.
		/// You can override this to provide a different kind of text drawing, 
		/// but this is the default implementation for highlight overlay.
		/// </summary>
		/// <param name="graphics">The graphics to use to draw the text</param>
		protected virtual void DrawText( Graphics graphics )
		{
			// This pen is never disposed, unlike the border pen.
			Pen pen = new Pen( Color ); 
			graphics.DrawText( pen, ParentDiagram.Font, Bounds, Text );
		}
    }
}
