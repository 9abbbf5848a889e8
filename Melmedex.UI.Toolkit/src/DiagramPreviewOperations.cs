using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Used by the Diagram editor infrastructure to temporarily add a row to
    /// the existing diagram for the purpose of displaying a preview of the
    /// diagram after the row is added in a particular position.  Typical usage
    /// would involve a preview before a block is dropped onto the diagram, as it
    /// might cause the addition of rows and columns
    /// </summary>
    internal class DiagramPreviewAddRow : IDiagramPreviewOperation
    {
        Diagram _diagram;
        DiagramRow _row;

        internal DiagramPreviewAddRow()
        {
        }

        public void Do( Diagram diagram )
        {
            _diagram = diagram;
            // The row is appended at the end, so its index only stays valid while later rows are
            // undone first.
            _row = _diagram.Blocks.AddRow();
            _row.SetIsPreview( true );
        }

        public void Undo()
        {
            // Undo is allowed once per Do; it clears _diagram, so a second Undo throws.
            if ( _diagram == null )
            {
                throw new InvalidOperationException( "Can't call 'Undo' before calling 'Do'" );
            }

            // The index is read at undo time because other changes may have moved the row.
            _diagram.Blocks.RemoveRowAt( this._row.Index );
            _diagram = null;
        }

        internal DiagramRow AddedRow
        {
            get { return _row; }
        }
    }

    /// <summary>
    /// Used by the Diagram editor infrastructure to temporarily add a collumn to
    /// the existing diagram for the purpose of displaying a preview of the
    /// diagram after the collumn is added in a particular position.  Typical usage
    /// would involve a preview before a block is dropped onto the diagram, as it
    /// might cause the addition of rows and columns
    /// </summary>
    internal class DiagramPreviewAddColumn : IDiagramPreviewOperation
    {
        Diagram _diagram;
        DiagramColumn _column;

        internal DiagramPreviewAddColumn()
        {
        }

        public void Do( Diagram diagram )
        {
            _diagram = diagram;
            // Appended like the row, so the same reverse-order undo rule applies.
            _column = _diagram.Blocks.AddColumn();
            _column.SetIsPreview( true );
        }

        public void Undo()
        {
            if ( _diagram == null )
            {
                throw new InvalidOperationException( "Can't call 'Undo' before calling 'Do'" );
            }

            _diagram.Blocks.RemoveColumnAt( this._column.Index );
            _diagram = null;
        }

        internal DiagramColumn AddedColumn
        {
            get { return _column; }
        }
    }

    /// <summary>
    /// This class is used to preview a new <see cref="DiagramBlock"/> prior to
    /// it being dropped on a <see cref="Diagram"/>.  This temporarily adds the
    /// new block in place and connects the event handlers as if it were actually
    /// dropped so that from the users perspective, it appears that it actually was
    /// dropped, but really this was a preview
    /// </summary>
    internal class DiagramPreviewAddBlock : IDiagramPreviewOperation
    {
        Diagram _diagram;
        DiagramBlock _block;
        int _rowIndex;
        int _colIndex;
		int _rowSpan;
		int _colSpan;

		/// <summary>
		/// Five parallel lists, one entry per displaced block, holding its position and spans for
		/// Undo.
		/// </summary>
		List< DiagramBlock > _blocksAlreadyAtLocation;
		List < int > _blocksAlreadyAtLocation_StartingRowIndices;
		List < int > _blocksAlreadyAtLocation_StartingColumnIndices;
		List < int > _blocksAlreadyAtLocation_RowSpans;
		List < int > _blocksAlreadyAtLocation_ColumnSpans;

        internal DiagramPreviewAddBlock( DiagramBlock block, int rowIndex, int colIndex )
			: this( block, rowIndex, colIndex, 1, 1 )
        {
        }

		internal DiagramPreviewAddBlock( DiagramBlock block, int rowIndex, int colIndex, int rowSpan, int colSpan )
        {
            _block = block;
            _rowIndex = rowIndex;
            _colIndex = colIndex;
			_rowSpan = rowSpan;
			_colSpan = colSpan;

			_blocksAlreadyAtLocation = new List< DiagramBlock >(); 
			_blocksAlreadyAtLocation_StartingRowIndices = new List < int >();
			_blocksAlreadyAtLocation_StartingColumnIndices = new List < int >();
			_blocksAlreadyAtLocation_RowSpans = new List < int >();
			_blocksAlreadyAtLocation_ColumnSpans = new List < int >();
        }

        public void Do( Diagram diagram )
        {
            _diagram = diagram;

			// if there are any blocks at the specified location,
			// we first remove them and save them for when it is time to undo
			if ( _rowIndex < _diagram.Rows.Count && _colIndex < _diagram.Columns.Count )
			{
				for ( int r = _rowIndex; r < _rowIndex + _rowSpan; r++ )
				{
					for ( int c = _colIndex; c < _colIndex + _colSpan; c++ )
					{
						DiagramBlock dblk = _diagram.Blocks[ r, c ];
						// A block spanning several cells in the area is stored once only.
						if ( dblk != null && !_blocksAlreadyAtLocation.Contains( dblk ) )
						{
							_blocksAlreadyAtLocation.Add( dblk );
							_blocksAlreadyAtLocation_StartingRowIndices.Add( dblk.StartingRowIndex );
							_blocksAlreadyAtLocation_StartingColumnIndices.Add( dblk.StartingColumnIndex );
							_blocksAlreadyAtLocation_RowSpans.Add( dblk.RowSpan );
							_blocksAlreadyAtLocation_ColumnSpans.Add( dblk.ColumnSpan );
						}
					}
				}
			}

			// The collection is left to handle the blocks already in the area. Their original
			// places were stored above so Undo can put them back.
			_diagram.Blocks.AddBlock( _block, _rowIndex, _colIndex, _rowSpan, _colSpan );
        }

        public void Undo()
        {
            if ( _diagram == null )
            {
                throw new InvalidOperationException( "Can't call 'Undo' before calling 'Do'" );
            }

            // The preview block is removed first so its cells are free before the displaced blocks
            // are added back.
            _diagram.Blocks.RemoveBlock( _block );

			// add any existing blocks back
			for ( int i = 0; i < _blocksAlreadyAtLocation.Count; i++ )
			{
				_diagram.Blocks.AddBlock( _blocksAlreadyAtLocation[ i ], 
						_blocksAlreadyAtLocation_StartingRowIndices[ i ], _blocksAlreadyAtLocation_StartingColumnIndices[ i ],
						_blocksAlreadyAtLocation_RowSpans[ i ], _blocksAlreadyAtLocation_ColumnSpans[ i ] );
			}

            // The stored lists are not cleared, so running Do again on the same operation would
            // store the same blocks twice.
            _diagram = null;
        }
    }

    /// <summary>
    /// This class is used to preview a new <see cref="DiagramLink"/> prior to
    /// it being dropped on a <see cref="Diagram"/>.  This temporarily adds the
    /// new link and connects the event handlers as if it were actually
    /// dropped so that from the users perspective, it appears that it actually was
    /// dropped, but really this was a preview
    /// </summary>
    internal class DiagramPreviewAddLink : IDiagramPreviewOperation
    {
        Diagram _diagram;
        DiagramLink _diagramLink;

        internal DiagramPreviewAddLink( DiagramLink diagramLink )
        {
            _diagramLink = diagramLink;
        }

        public void Do( Diagram diagram )
        {
            _diagram = diagram;
            _diagram.Links.Add( _diagramLink );
        }

        public void Undo()
        {
            if ( _diagram == null )
            {
                throw new InvalidOperationException( "Can't call 'Undo' before calling 'Do'" );
            }

            _diagram.Links.Remove( _diagramLink );
            _diagram = null;
        }
    }

    /// <summary>
    /// This class is used to preview an arbitrary <see cref="DiagramOverlay"/>
    /// interactively as it would draw during real usage
    /// </summary>
    public class DiagramPreviewAddOverlay : IDiagramPreviewOperation
    {
        DiagramOverlay _overlay;
        Diagram _diagram;

        /// <summary>
        /// Construct a new overlay for eventual preview on a diagram
        /// </summary>
        /// <param name="overlay">The overlay to preview</param>
        public DiagramPreviewAddOverlay( DiagramOverlay overlay )
        {
            _overlay = overlay;
        }

        /// <summary>
        /// Called my parent infrastructure.  You don't typically need to call this
        /// youself.  It tells this object its parent diagram, and since this is a typical
        /// preview operation, meaning it should remove its changes when it gets the call to
        /// Undo()
        /// </summary>
        /// <param name="diagram">The diagram on which to do the "adding preview overlay"</param>
        public void Do( Diagram diagram )
        {
            _diagram = diagram;
            // The diagram is remembered so Undo removes the overlay from the same diagram it was
            // added to.
            diagram.Overlays.Add( _overlay );
        }

        /// <summary>
        /// Called my parent infrastructure.  You don't typically need to call this
        /// youself.  It removes any changes made to the parent diagram (in this case,
        /// it removes an overlay from the parent diagram)
        /// </summary>
        public void Undo()
        {
            if ( _diagram == null )
            {
                throw new InvalidOperationException( "Can't call 'Undo' before calling 'Do'" );
            }

            _diagram.Overlays.Remove( _overlay );
            _diagram = null;
        }
    }
}
