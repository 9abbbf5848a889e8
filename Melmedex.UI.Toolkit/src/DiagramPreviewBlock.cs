using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

#pragma warning disable 1591

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// A block which is used to preview what a <see cref="DiagramBlock"/>
	/// would look like prior to actually dropping it onto the Diagram
	/// </summary>
    public class DiagramPreviewBlock : DiagramBlock, IDiagramPreviewable
    {
        Padding _padding;
        const int TEXT_VERTICAL_OFFSET = 6;
        string _message;
        bool _highlightPreview;
		const int FONT_HEIGHT_BUFFER = 2;

        internal DiagramPreviewBlock( string text )
        {
            // A 30-unit padding on every side, set once and never changed.
            _padding = new Padding( 30, 30, 30, 30 );
            _message = string.Empty;
            // Gray foreground so the preview does not look like a real block.
            this.ForeColor = Utilities.Palette.Gray;
            this.Text = text;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>Gets or sets the message to show below the diagram block</summary>
        public string Message
        {
            get { return _message; }
            set
            {
                if ( value == null )
                {
                    value = string.Empty;
                }

                if ( this.Message != value )
                {
                    _message = value;
                    MarkBlockDirty();
                }
            }
        }

		/// <summary>Overridden to always return false for perview blocks</summary>
        protected internal override bool IsSelectable
        {
            // Preview blocks can never be selected, edited or hit-tested for children, so clicks
            // reach the block and its group.
            get { return false; }
        }

		/// <summary>Overridden to always return false for preview blocks</summary>
        protected internal override bool IsEditable
        {
            get { return false; }
        }

		/// <summary>Overridden to always return null for perview blocks</summary>
		/// <param name="pt">The point in client coordinates at which to test particular diagram items</param>
		/// <returns>Always null, as there are never any child diagram items in a preview block</returns>
        protected internal override IDiagramItem GetChildDiagramItemAtPoint( PointF pt ) 
        {
            return null;
        }

        protected override Padding Padding
        {
            get { return _padding; }
        }

		/// <summary>Overridden to return the fixed width for a preview block</summary>
		/// <returns>The width for preview blocks</returns>
		protected override float GetPreferredWidth()
        {
            // A fixed 120 by 120, whatever the text length.
            return 120f; 
        }

		/// <summary>Overridden to return the fixed height for a preview block</summary>
		/// <returns>The height for preview blocks</returns>
        protected override float GetPreferredHeight()
        {
            return 120f;
        }

        protected override void OnPaint( Graphics graphics )
        {
			// The base block paints first and the preview border and text are drawn over it.
			base.OnPaint( graphics );

            Color borderColor;

            if ( this.HighlightPreview )
            {
                // The colour follows group hover through HighlightPreview.
                borderColor = DiagramDrawingHelper.PreviewHighlightColor;
            }
            else
            {
                borderColor = DiagramDrawingHelper.PreviewColor;
            }

            Pen pen = new Pen( borderColor );
            
            // border
            graphics.DrawRectangle( pen, this.BoxBounds );

            // draw text like a caption that is not inside the border
            if ( Text.Length != 0 )
            {
                // The caption is drawn in the strip below the box that BoxBounds leaves out.
                graphics.DrawText( pen, this.Font, this.TextBounds, Text );
            }

            // if there is a message, draw it inside the border
            if ( Message.Length != 0 )
            {
                graphics.DrawText( pen, this.Font, this.MessageBounds, Message );
            }

            // The pen is disposed only here; if a DrawText call throws, it is not disposed.
            pen.Dispose();
        }

        /// <summary>The actual box bounds of the block (because the bounds of the whole block
        /// also consists of the text below the block)</summary>
        RectangleF BoxBounds
        {
            get
            {
                RectangleF bounds = this.Bounds;
                // One font height plus 2 is taken off the bottom for the caption strip; for
                // example, a 120-high block with a 13-high font gives a 105-high box.
                return new RectangleF( bounds.Location.X,
                        bounds.Location.Y,
                        bounds.Width,
                        bounds.Height - ( this.Font.Height + FONT_HEIGHT_BUFFER ) );
            }
        }

        /// <summary>The RectangleF in which the description is drawn</summary>
        RectangleF MessageBounds
        {
            get
            {
                // Inset 6 horizontally and 4 vertically inside the box.
                return RectangleF.Inflate( this.BoxBounds, -TEXT_VERTICAL_OFFSET, -4 );
            }
        }

        /// <summary>The RectangleF in which the name of the block is drawn</summary>
        RectangleF TextBounds
        {
            get 
            {
                RectangleF bounds = this.BoxBounds;
                // Starts 6 below the box, while the strip set aside is only the font height plus
                // 2, so the caption can reach past the block's bounds.
                PointF location = PointF.Offset( bounds.Location, 0, bounds.Height + TEXT_VERTICAL_OFFSET );
                SizeF textSize = new SizeF( bounds.Width, ( this.Font.Height + FONT_HEIGHT_BUFFER ) );
                return new RectangleF( location, textSize );
            }
        }

        #region IDiagramPreviewable Members

        bool IDiagramPreviewable.ShowAsPreview
        {
            // Always reports true; setting the value has no effect because the block is a preview
            // by type.
            get { return true; }
            set { return; }
        }

        bool HighlightPreview
        {
            get 
            { 
                return this._highlightPreview; 
            }
            set 
            {
                // The block is marked dirty only on a real change, to avoid extra repaints while
                // hovering.
                if ( this.HighlightPreview != value )
                {
                    _highlightPreview = value;
                    MarkBlockDirty();
                }
            }
        }

        bool IDiagramPreviewable.HighlightPreview
        {
            get
            {
                return this.HighlightPreview;
            }
            set
            {
                this.HighlightPreview = value;
            }
        }

        #endregion
    }
}
