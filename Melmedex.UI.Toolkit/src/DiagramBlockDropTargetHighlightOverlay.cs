using System;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A highlight overlay for indicating the target location of a drag/drop of a <see cref="DiagramBlock"/>.
    /// Upon construction, you specify the block over which the drop target is being highlighted, and the
    /// position that the drop target appears in relation to the block.  For example, use this to show
    /// that a drop target is above an existing block:
    /// <code>new DiagramBlockDropTargetHighlightOverlay( existingBlock, DropPosition.Above, color );</code>
    /// </summary>
    public class DiagramBlockDropTargetHighlightOverlay : DiagramHighlightOverlay
    {
        /// <summary>
        /// Represents the position of a highlight, relative to the original DiagramBlock
        /// upon which it is reference
        /// </summary>
        public enum DropPosition
        {
            /// <summary>Position highlight above the reference block</summary>
            Above = 0,
            /// <summary>Position highlight below the reference block</summary>
            Below = (Above + 1),
            /// <summary>Position highlight to the left the reference block</summary>
            Left = (Below + 1),
            /// <summary>Position highlight to the right the reference block</summary>
            Right = (Left + 1),
            /// <summary>Position highlight overtop the reference block</summary>
            Atop = (Right + 1)
        }

        /// <summary>
        /// Both fields are set once in the constructor and never change, so the overlay's bounds
        /// follow the block's current layout each time they are read.
        /// </summary>
        DiagramBlock _block;
        DropPosition _position;

        /// <summary>
        /// The border thickness when showing a small target
        /// </summary>
        static float SMALL_TARGET_THICKNESS = 20f;
        /// <summary>
        /// The height of a large target
        /// </summary>
        static float LARGE_TARGET_HEIGHT = 110f;
        /// <summary>
        /// The width of a large target
        /// </summary>
        static float LARGE_TARGET_WIDTH = 160f;

        /// <summary>
        /// Construct a new <see cref="DiagramBlockDropTargetHighlightOverlay"/>.  Use this to indicate
        /// a drag/drop target is a certain position in relation to a block.  You typically would use 
        /// this when you have a previewable block and want to indicate above, below, left, and right.
        /// </summary>
        /// <param name="block">The block above/below/left/right of which you are drawing the highlight.</param>
        /// <param name="position">The position of the highlight</param>
        /// <param name="color">The color of the highlight</param>
        public DiagramBlockDropTargetHighlightOverlay( DiagramBlock block, DropPosition position, Color color )
            : base( RectangleF.Empty, false, color )
        {
            // A null block is accepted here; Bounds then falls back to a large target at a fixed
            // offset from the origin.
            _block = block;
            _position = position;
        }

        /// <summary>
        /// The reference block around which this block is drawn
        /// </summary>
        public DiagramBlock ReferenceBlock
        {
            get { return _block; }
        }

        /// <summary>
        /// The position in relation to the block
        /// </summary>
        public DropPosition Position
        {
            get { return _position; }
        }

        /// <summary>
        /// Because the size of this overlay depends on the block with which it
        /// was constructed, this is an overridden property which returns 
        /// dynamically-computed size of the overlay.
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                if ( _block == null )
                {
                    // Returned before the row and column checks, because those would dereference
                    // the null block.
                    return Bounds_Atop;
                }
                
                // if the block is a dummy (empty rows and cols)
                if ( _block.AssociatedRows.Count  == 0
                     || _block.AssociatedColumns.Count == 0 )
                {
                    // The Bounds_* helpers index the first or last associated row or column, so an
                    // empty list has to return early here.
                    return RectangleF.Empty;
                }

                switch ( _position )
                {
                    case DropPosition.Above:
                        return Bounds_Above;
                    case DropPosition.Below:
                        return Bounds_Below;
                    case DropPosition.Left:
                        return Bounds_Left;
                    case DropPosition.Right:
                        return Bounds_Right;
                    case DropPosition.Atop:
                        return Bounds_Atop;
                    default:
                        // Unreachable for declared enum values; it covers integers cast to
                        // DropPosition.
                        return RectangleF.Empty;
                }
            }
        }

        /// <summary>Overridden to draw text centered vertically AND horizontally, because it should look better
        /// with the narrow target that is drawn</summary>
        /// <param name="graphics">The graphics object in which to draw</param>
        protected override void DrawText( Graphics graphics )
        {
            // Read once, because Bounds is recomputed from the block's layout on every access.
            RectangleF bounds = Bounds;
            // Leaves a 6-unit margin on every side; for example, a 20-wide target leaves 8 units
            // of width for text.
            RectangleF textRegion = RectangleF.Inflate( bounds, -6f, -6f );

            // Restored at the end so the rotation does not carry over into the border or other
            // overlays drawn afterwards.
            Matrix saveMatrix = graphics.Transform;

            // we want to rotate -90 degrees
            if ( _position == DropPosition.Left ||
                    (_position == DropPosition.Right && bounds.Width == SMALL_TARGET_THICKNESS) )
            {
                Matrix matrix = saveMatrix.Clone();
                // Swaps width and height about the same centre, so the region fills the tall
                // target once it is rotated -90 degrees.
                textRegion = new RectangleF(
                        textRegion.X + ((textRegion.Width - textRegion.Height) / 2),
                        textRegion.Y + ((textRegion.Height - textRegion.Width) / 2),
                        textRegion.Height,
                        textRegion.Width
                    );
                matrix.RotateAt( -90, textRegion.CenterPoint );
                graphics.Transform = matrix;
            }

            StringFormat format = new StringFormat();
            format.HorizontalAlignment = StringAlignment.Center;
            format.VerticalAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.None;

            // Uses the region after any swap, so the newline test measures against the rotated
            // shape.
            string text = GetText( graphics, textRegion );

            Pen pen = new Pen( Color );
            graphics.DrawText( pen, ParentDiagram.Font, textRegion, format, text );

            graphics.Transform = saveMatrix;
        }

        /// <summary>
        /// Rows are taken as ordered top to bottom, so index 0 is the uppermost.
        /// </summary>
        RectangleF Bounds_Above
        {
            get
            {
                RectangleF blockBounds = _block.Bounds;

                // the X and width is the same as the block
                float x = blockBounds.X;
                float width = blockBounds.Width;
                
                // get the Y from the uppermost selected row in the block
                DiagramRow row = _block.AssociatedRows[ 0 ];
                float y = row.Location.Y;
                // The first row has no gap above it, so the target stays inside the diagram
                // instead of starting at negative Y.
                if ( row.Index > 0 )
                {
                    // we do the offset so that it sits ABOVE the row, not on top of the row
                    y -= ( SMALL_TARGET_THICKNESS / 2f );
                }

                // Example: a row at Y=100 that is not the first row gives a target from 90 to 110,
                // centred on the boundary.
                float height = SMALL_TARGET_THICKNESS;

                return new RectangleF( x, y, width, height );
            }
        }

        RectangleF Bounds_Below
        {
            get
            {
                RectangleF blockBounds = _block.Bounds;

                // the X and width is the same as the block
                float x = blockBounds.X;
                float width = blockBounds.Width;

                // get the Y from the lowermost selected row in the block
                DiagramRow row = _block.AssociatedRows[ _block.AssociatedRows.Count - 1  ];
                // Centred on the bottom edge of the last associated row.
                float y = row.Location.Y + row.Height - (SMALL_TARGET_THICKNESS / 2f);
                // On the diagram's last row, the target is moved up a further half thickness so it
                // ends at the bottom edge rather than past it.
                if ( row.Index == ParentDiagram.Rows.Count - 1 )
                {
                    y -= ( SMALL_TARGET_THICKNESS / 2f );
                }

                float height = SMALL_TARGET_THICKNESS;

                return new RectangleF( x, y, width, height );
            }
        }
        
        RectangleF Bounds_Left
        {
            get
            {
                RectangleF blockBounds = _block.Bounds;

                // the Y and height is the same as the block
                float y = blockBounds.Y;
                float height = blockBounds.Height;

                // get the X from the leftmost selected column in the block
                DiagramColumn col = _block.AssociatedColumns[ 0 ];
                float x = col.Location.X;
                // As with Above, the first column keeps the target at the edge and never at
                // negative X.
                if ( col.Index > 0 )
                {
                    // offset so that it lies to the left of the column, rather than parking on top
                    x -= ( SMALL_TARGET_THICKNESS / 2f );
                }

                float width = SMALL_TARGET_THICKNESS;

                return new RectangleF( x, y, width, height );
            }
        }

        RectangleF Bounds_Right
        {
            get
            {
                RectangleF blockBounds = _block.Bounds;

                // the Y and height is the same as the block
                float y = blockBounds.Y;

                // get the X from the rightmost selected column in the block
                DiagramColumn col = _block.AssociatedColumns[ _block.AssociatedColumns.Count - 1  ];
                // The right edge of the rightmost associated column.
                float x = col.Location.X + col.Width;

                // if there is no block to the right, draw a "LargeTarget".
                // otherwise, draw a "SmallTarget"
                if ( _block.EndingColumnIndex + 1 >= ParentDiagram.Columns.Count ||
                        ParentDiagram.Blocks[ _block.StartingRowIndex, _block.EndingColumnIndex + 1 ] == null )
                {
                    // draw large target
                    x += 30;

                    float width;
                    // Past the last column there is no column width to fit into, so the fixed
                    // large width is used.
                    if ( _block.EndingColumnIndex + 1 >= ParentDiagram.Columns.Count )
                    {
                        width = LargeTargetSize.Width;
                    }
                    else
                    {
                        // Example: a next column 200 wide gives a 140-wide target starting 30 in.
                        // A column narrower than 60 gives a negative width.
                        width = ParentDiagram.Columns[ _block.EndingColumnIndex + 1 ].Width - 60;
                    }

                    // The height stays fixed at 110 and does not follow the block, unlike the
                    // other positions.
                    float height = LargeTargetSize.Height;

                    return new RectangleF( x, y, width, height );
                }
                
                // draw small target
                x -= (SMALL_TARGET_THICKNESS / 2f );   // offset to the left
                // As with Below, the target is pulled fully inside the right edge of the diagram's
                // last column.
                if ( col.Index == ParentDiagram.Columns.Count - 1 ) //if last column then should make a bit bigger
                {
                    x -= ( SMALL_TARGET_THICKNESS / 2f );
                }
                
                {
                    float width = SMALL_TARGET_THICKNESS;
                    {
                        float height = blockBounds.Height;

                        return new RectangleF( x, y, width, height );
                    }
                }
            }
        }

        RectangleF Bounds_Atop
        {
            get
            {
                // we want to lie right over the existing block
                if ( _block != null )
                {
                    return _block.Bounds;
                }

                // make a new block, down by some offset from the origin
                float xOffset = 40f;
                float yOffset = 40f;
				var point = new PointF( xOffset, yOffset );
                return new RectangleF( point, LargeTargetSize );
            }
        }

        SizeF LargeTargetSize
        {
            get
            {
                return new SizeF( LARGE_TARGET_WIDTH, LARGE_TARGET_HEIGHT );
            }
        }

        // to make the text both horizontally and vertically centered,
        // we put spaces on the left and right instead of newlines
        string GetText( Graphics graphics, RectangleF bounds )
        {
            string result = Text;
            SizeF textSize = graphics.MeasureString( result, ParentDiagram.Font, bounds.Size );
            // MeasureString is limited to the region size, so a result equal to the full height
            // means the text fills or overflows the region vertically.
            if ( textSize.Height == bounds.Height )
            {
                result = result.Replace( Environment.NewLine, "     " );
            }

            return result;
        }
    }
}
