/*
 * A selectable, non-editable block that draws a shadow, a filled background, an optional 16x16
 * image at the left and trimmed, aligned text, followed by a selection mask and a border.
 * Preferred size comes from measuring the text plus fixed space for the image slot. Text, font,
 * location and column-width changes all clear the cached size and repaint the block.
 */
namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// A block with associated text to be displayed.
	/// </summary>
	public class DiagramTextBlock : DiagramBlock
	{
		private Padding _padding;
		private Alignment _textAlignment;
		private Image _image;
		
		private const int PADDING_BETWEEN_LEFT_EDGE_AND_IMAGE = 5;
		private const float IMAGE_WIDTH = 16;
		private const float IMAGE_HEIGHT = 16;
		private const int PADDING_BETWEEN_TEXT_AND_IMAGE = 5;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public DiagramTextBlock()
		{
			_padding = new Padding(0, 0, 34, 30);
			_textAlignment = Alignment.MiddleCenter;
			BackColor = new Melmedex.Utilities.Color(207, 140, 138, 255);
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="text">Text of the block</param>
		public DiagramTextBlock(string text) : this()
		{
			Text = text;
		}

		/// <summary>
		/// How the text should be alignted
		/// </summary>
		public Alignment TextAlignment
		{
			get	{ return _textAlignment; }
			set
			{
				if (value != _textAlignment)
				{
					_textAlignment = value;
					MarkBlockDirty();
				}
			}
		}

		public Image Image
		{
			get {return _image;}
			set
			{
				if (Image != value)
				{
					_image = value;
					MarkBlockDirty();
				}
			}
		}

		/// <summary>
		/// Is the <see cref="DiagramTextBlock"/> selectable
		/// </summary>
		protected internal override bool IsSelectable
		{get {return true;}}
		
		/// <summary>
		/// Is the <see cref="DiagramTextBlock"/> editable
		/// </summary>
		protected internal override bool IsEditable
		{ get { return false; } }
		
		/// <summary>
		/// <b>Protected.</b> Retrieves the child block at the specified location.
		/// </summary>
		/// <param name="pt">Location to check</param>
		/// <returns>The child IDiagramItem if any, null otherwise</returns>
		protected internal override IDiagramItem GetChildDiagramItemAtPoint(Drawing.PointF pt)
		{
			return null;
		}
		
		protected override Padding Padding
		{
			get
			{
				return _padding;
			}
		}
		
		/// <summary>
		/// Returns the preferred width of the block.
		/// </summary>
		protected override float GetPreferredWidth()
		{
			if (Font == null)
			{
				return 10;
			}
			
			// Width is the text width plus 5 + 16 + 5 + 26 = 52. For text 100 wide this gives 152.
			var size = Drawing.Graphics.MeasureStringWithNonspecificGraphics(Text, Font);
			size.Width += PADDING_BETWEEN_LEFT_EDGE_AND_IMAGE + IMAGE_WIDTH + PADDING_BETWEEN_TEXT_AND_IMAGE + 26;
			
			return size.Width;
		}
		/// <summary>
		/// Returns the preferred height of the block.
		/// </summary>
		protected override float GetPreferredHeight()
		{
			// Without a font the preferred height is 10. Otherwise it is the text height plus 6.
			if (Font == null)
			{
				return 10;
			}
			
			var height = Drawing.Graphics.MeasureStringWithNonspecificGraphics(Text, Font).Height;
			return height + 6;
		}
		
		protected override void OnPaint(Drawing.Graphics graphics)
        {
			// Painting goes from back to front: shadow, background, image and text first, then the
			// selection mask over them, then the focus border or the plain border on top.
			base.OnPaint(graphics);
			
			DiagramDrawingHelper.DrawBlockShadow(graphics, Bounds);
			DrawBackground(graphics);
			DrawImage(graphics);
			DrawText(graphics);
			
			var diagramHasFocus = ParentDiagram != null && ParentDiagram.Focused;
			
			if (Selected)
			{
				DiagramDrawingHelper.DrawSelectedItemMask(graphics, Bounds, diagramHasFocus);
			}
			if (Focused)
			{
				DiagramDrawingHelper.DrawFocusedBorder(graphics, Bounds, diagramHasFocus);
			}
			else
			{
				DrawBorder(graphics);
			}
        }
        
        protected override void OnTextChanged()
        {
			base.OnTextChanged();
			
			MarkCachedSizeInavlid();
			MarkBlockDirty();
        }
        
        protected override void OnFontChanged()
        {
			base.OnFontChanged();
			MarkCachedSizeInavlid();
			MarkBlockDirty();
        }
        
        protected override void OnBlockLocationChanged()
        {
        	base.OnBlockLocationChanged();
        	MarkCachedSizeInavlid();
        	MarkBlockDirty();
        }
        
        protected override void OnAssociatedColumnWidthChanged()
        {
			base.OnAssociatedColumnWidthChanged ();
			MarkCachedSizeInavlid();
			MarkBlockDirty();
        }
        
        private Drawing.RectangleF TextBounds
        {
        	get
        	{
        		// 26 equals 5 + 16 + 5, so the text begins just past the image slot whether or not
        		// an image is set.
        		var textOffsetFromLeft = 26;
        		
        		var bounds = Drawing.RectangleF.Offset(Bounds, textOffsetFromLeft, 0);
        		bounds.Width -= textOffsetFromLeft;
        		return bounds;
        	}
        }
        
        private Drawing.RectangleF ImageBounds
        {
        	get
        	{
        		var bounds = Bounds;
        		var x = bounds.X + PADDING_BETWEEN_LEFT_EDGE_AND_IMAGE;
        		// The image is centred vertically. For a block 30 high, y = Y + (30 - 16) / 2 = Y
        		// + 7.
        		var y = bounds.Y + (bounds.Height - IMAGE_HEIGHT) / 2; 
        		
        		return new Drawing.RectangleF(x, y, IMAGE_WIDTH, IMAGE_HEIGHT);
        	}
        }
        
        private void DrawBackground(Drawing.Graphics graphics)
        {
			var brush = new Drawing.SolidBrush(BackColor);
			graphics.FillRectangle(brush, Bounds);
			brush.Dispose();
        }
        
        private void DrawImage(Drawing.Graphics graphics)
        {
        	if (Image == null)
        	{
        		return;
        	}
        	
        	graphics.DrawImage(Image, ImageBounds);
        }
        
        private void DrawText(Drawing.Graphics graphics)
        {
			// Text is trimmed with an ellipsis to fit TextBounds and aligned by TextAlignment.
			if (Text.Length == 0)
			{
				return;
			}

        	var stringFormat = new Drawing.StringFormat();
			stringFormat.Trimming = Drawing.StringTrimming.EllipsisCharacter;
			stringFormat.ApplyAlignment(TextAlignment);
			
			var pen = new Drawing.Pen(ForeColor);
			// A block attached to a diagram draws through TextRenderer; a detached block draws
			// straight on the graphics.
			if (ParentDiagram != null)
			{
				TextRenderer.DrawText(graphics, pen, Font, TextBounds, stringFormat, Text);				
			}
			else
			{
				graphics.DrawText(pen, Font, TextBounds, stringFormat, Text);
			}

			stringFormat.Dispose();
			pen.Dispose();
        }
        
        private void DrawBorder(Drawing.Graphics graphics)
        {
			DiagramDrawingHelper.DrawBlockBorder(graphics, Bounds, Melmedex.Utilities.Palette.Gray);
        }
	}

}
