using System;
using System.Collections.Generic;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

#pragma warning disable 1591

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Use this class when you want to temporarily change the model to preview some
    /// actions on the diagram (such as adding rows, columns, blocks...).  You typically
    /// do not instantiate this class; rather, call <see cref="Diagram.BeginPreview"/> to
    /// create the preview and <see cref="Diagram.EndPreview"/> to remove the preview and
    /// reset the model back to its original state (without applying the preview-related
    /// changes).
    /// </summary>
    /// <remarks>
    /// Previews are useful for visualizing actions the user is contemplating, such as where to
    /// insert a new block, row, or column.  You can also use it to show how things will be arranged
    /// if the user chooses to proceed with the operation.  Any change you make start here is
    /// temporary by nature and thus shouldn't be hooked any events in the model/diagram.
    /// </remarks>
    public sealed class DiagramPreview
    {
        Diagram _diagram;
        List< IDiagramPreviewOperation > _operations;
        List< DiagramPreviewableItemGroup > _groups;
        DiagramPreviewableItemGroup _curGroup;

        DiagramPreviewableItemGroup _defaultGroup;

        List< IDiagramPreviewable > _handledItems = new List< IDiagramPreviewable >();

        /// <summary>
        /// Provide a <see cref="Diagram"/> object to operate on
        /// </summary>
        /// <param name="diagram">The diagram to which to apply this preview</param>
        public DiagramPreview( Diagram diagram )
        {
            _diagram = diagram;
            // The preview registers itself with the diagram before any operation runs.
            _diagram.AddPreview( this );

            _operations = new List< IDiagramPreviewOperation >();
            _groups = new List< DiagramPreviewableItemGroup >();
            // There is always a current group from construction on, so the Add methods have a
            // group to join.
            StartNewGroup();
        }

        /// <summary>
        /// Preview the action of appending a new row to the bottom of the diagram
        /// </summary>
        /// <returns>The DiagramRow object that has been appended (or would be appended)
        /// to the bottom of the diagram</returns>
        public DiagramRow AddRow()
        {
            DiagramPreviewAddRow addRow = new DiagramPreviewAddRow();
            // Each operation is stored before it runs, so HidePreview can undo it in reverse
            // order.
            _operations.Add( addRow );
            addRow.Do( _diagram );
            return addRow.AddedRow;
        }

        /// <summary>
        /// Appends a new column to the right of the diagram for the purpose of previewing results
        /// </summary>
        /// <returns>A new <see cref="DiagramColumn"/> object which is appended (or would be appended)
        /// to the right of the diagram</returns>
        public DiagramColumn AddColumn()
        {
            DiagramPreviewAddColumn addCol = new DiagramPreviewAddColumn();
            _operations.Add( addCol );
            addCol.Do( _diagram );
            return addCol.AddedColumn;
        }

        /// <summary>
        /// Inserts a new column in the middle of the diagram (at the specified index) for the purpose
        /// of previewing results.
        /// </summary>
        /// <param name="index">The index at which to insert the column.  All elements that were 
        /// previously located at the specified index and to the right of such item will now
        /// be moved over the by the width occupied by the new column.</param>
        /// <returns>A new <see cref="DiagramColumn"/> object which is inserted at the specified
        /// index of the diagram.</returns>
        public DiagramColumn InsertColumn( int index )
        {
            DiagramPreviewInsertColumn ins = new DiagramPreviewInsertColumn( index );
            _operations.Add( ins );
            ins.Do( _diagram );
            return ins.InsertedColumn;
        }

        /// <summary>
        /// Preview a new <see cref="DiagramBlock"/> that hasn't yet been added to the diagram.
        /// This also adds the block to the current <see cref="DiagramPreviewableItemGroup"/> 
        /// which exists from the last time <see cref="StartNewGroup"/> was called.
        /// </summary>
        /// <param name="blockText">The text of the block for which to preview adding to the diagram</param>
        /// <param name="row">The row at which to place the block in the preview</param>
        /// <param name="col">The column at which to place the block in the preview</param>
        /// <returns>The block that was either previewed (added) or would be previewed (added) if
        /// Preview were called.</returns>
        public DiagramPreviewBlock AddBlock( string blockText, int row, int col )
        {
            DiagramPreviewBlock block = new DiagramPreviewBlock( blockText );
            // Hover and drag handlers are attached only to items created or passed in as
            // previewable. The plain DiagramBlock overloads attach none and join no group.
            AttachHandlers( block );

            if ( _curGroup != null )
            {
                _curGroup.Add( block );
            }
            DiagramPreviewAddBlock addBlock = new DiagramPreviewAddBlock( block, row, col ); 
            _operations.Add( addBlock );
            addBlock.Do( _diagram );
            return block;
        }

        /// <summary>
        /// Preview a new <see cref="DiagramGridBlock"/> to existing block which does have a message (special message representation).
        /// This also adds the block to the current <see cref="DiagramPreviewableItemGroup"/> 
        /// which exists from the last time <see cref="StartNewGroup"/> was called.
        /// </summary>
        /// <param name="block">The block for which to preview adding to the diagram</param>
        /// <param name="message">The message for the block</param>
        /// <param name="row">The row at which to place the block in the preview</param>
        /// <param name="col">The column at which to place the block in the preview</param>
        public void AddBlock( DiagramGridBlock block, string message, int row, int col )
        {
            // first show preview
            ( ( IDiagramPreviewable )block ).ShowAsPreview = true;
            block.PreviewMessage = message;

            // then add
            AttachHandlers( block );
            if ( _curGroup != null )
            {
                _curGroup.Add( block );
            }
            DiagramPreviewAddBlock addBlock = new DiagramPreviewAddBlock( block, row, col ); 
            _operations.Add( addBlock );
            addBlock.Do( _diagram );
        }

		/// <summary>
		/// Previews an existing block at the specified row and column, spanning one row and one column.
		/// This does not hook up any event handlers to the block.
		/// </summary>
		/// <param name="block">The block for which to preview adding to the diagram</param>
		/// <param name="row">The row at which to place <paramref name="block"/></param>
		/// <param name="col">The column at which to place <paramref name="block"/></param>
        public void AddBlock( DiagramBlock block, int row, int col )
        {
			// A plain block always spans one row and one column here.
			AddBlock( block, row, col, 1, 1 );
        }

		/// <summary>
		/// Previews an existing block.  This does not hook up any event handlers to the block.
		/// Gives you finer control over the row and column span of the block than
		/// <see cref="AddBlock(DiagramBlock,int,int)"/> does.
		/// </summary>
		/// <param name="block">The block for which to preview adding to the diagram</param>
		/// <param name="row">The row at which to place <paramref name="block"/></param>
		/// <param name="col">The column at which to place <paramref name="block"/></param>
		/// <param name="rowSpan">The row span of the block.  This is generally 1 but can with a DiagramGridBlock</param>
		/// <param name="colSpan">The column span of the block.  This is generally 1 buit can with a DiagramGridBlock</param>
		public void AddBlock( DiagramBlock block, int row, int col, int rowSpan, int colSpan )
		{
			DiagramPreviewAddBlock addBlock = new DiagramPreviewAddBlock( block, row, col, rowSpan, colSpan );
			_operations.Add( addBlock );
			addBlock.Do( _diagram );
        }

        /// <summary>
        /// Preview a <see cref="DiagramLink"/> on the diagram
        /// </summary>
        /// <param name="startObject">The object that has the "start" link anchor</param>
        /// <param name="endObject">The object that has the "end" link anchor</param>
        /// <param name="style">The style of the link that should be drawn in the preview</param>
        /// <returns>A new DiagramLink object</returns>
        public DiagramLink AddLink( IDiagramLinkable startObject, IDiagramLinkable endObject, DiagramLinkStyle style )
        {
            DiagramLink link = new DiagramLink( startObject, endObject );
            link.LinkStyle = style;
            // Preview links cannot be selected, so the user cannot act on them as real links.
            link.Selectable = false;

            ( ( IDiagramPreviewable )link ).ShowAsPreview = true;

            AttachHandlers( link );

            if ( _curGroup != null )
            {
                _curGroup.Add( link );
            }


            DiagramPreviewAddLink addLink = new DiagramPreviewAddLink( link );
            _operations.Add( addLink );
            addLink.Do( _diagram );

            return link;
        }

        /// <summary>
        /// Add an overlay for drawing over the previewed model.
        /// </summary>
        /// <param name="overlay">The overlay to draw over the previewed model</param>
        public void AddOverlay( DiagramOverlay overlay )
        {
            DiagramPreviewAddOverlay addOverlay = new DiagramPreviewAddOverlay( overlay );
            _operations.Add( addOverlay );
            addOverlay.Do( _diagram );
        }

        /// <summary>
        /// Preview a <see cref="DiagramHighlightOverlay"/> object which uses the specified
        /// color to highlight a cell of a <see cref="DiagramGridBlock"/>
        /// </summary>
        /// <param name="cell">The cell to highlight</param>
        /// <param name="color">The color with which to highlight the cell</param>
        /// <param name="tag">An object associated with the highlight</param>
        /// <returns>The overlay that highlights the cell</returns>
        public DiagramHighlightOverlay Highlight( DiagramGridBlockCell cell, Color color, object tag )
        {
            // All operations on one cell's span share the parent grid block.
            DiagramGridBlock parent = cell.ParentDiagramGridBlock;
            int rowStart = cell.StartingRowIndex, rowEnd = cell.EndingRowIndex;
            int colStart = cell.StartingColumnIndex, colEnd = cell.EndingColumnIndex;

            DiagramPreviewHighlightGridBlockCells highlight = new DiagramPreviewHighlightGridBlockCells( parent, color,
                    rowStart, rowEnd, colStart, colEnd, tag );
            _operations.Add( highlight );
            highlight.Do( _diagram );

            return highlight.Overlay;
        }

        /// <summary>
        /// Lets callers add their own operations; they take part in the same reverse-order undo.
        /// </summary>
        public void AddPreviewOperation( IDiagramPreviewOperation operation )
        {
            _operations.Add( operation );
            operation.Do( _diagram );
        }

        /// <summary>
        /// Starts a new <see cref="DiagramPreviewableItemGroup"/> that contains all of 
        /// the items added via AddXxx methods after calling this.  All calls to AddXxx methods
        /// will add newly added items to the latest, existing group
        /// </summary>
        void StartNewGroup()
        {
            _curGroup = new DiagramPreviewableItemGroup( this );
            _groups.Add( _curGroup );
        }

        /// <summary>
        /// Concludes the adding previewed items to the current <see cref="DiagramPreviewableItemGroup"/> 
        /// and creates a new, empty group.  All calls to AddXxx methods
        /// will add newly added items to the latest group.
        /// </summary>
        /// <returns>The existing group.</returns>
        public DiagramPreviewableItemGroup EndGroup()
        {
            DiagramPreviewableItemGroup retVal = _curGroup;
            // Never left null: StartNewGroup runs straight after and sets a new empty group.
            _curGroup = null;

            StartNewGroup();
            return retVal;
        }

		/// <summary>
		/// The default group, which is highlighted where no groups exist or the 
		/// mouse is not hovering over one of the groups.
		/// </summary>
        internal DiagramPreviewableItemGroup DefaultGroup
        {
            // Only a setter exists. Setting null when a default is already set would throw on the
            // Highlight call.
            set
            {
                if ( _defaultGroup != value )
                {
                    if ( _defaultGroup != null )
                    {
                        _defaultGroup.Lowlight();
                    }

                    _defaultGroup = value;
                    _defaultGroup.Highlight();
                }
            }
        }

        /// <summary>
        /// Removes the preview from the model, essentially returning the model to the 
        /// state that it was in before Preview was called.
        /// </summary>
        internal void HidePreview()
        {
            // BeginUpdate and EndUpdate wrap all undos in one update of the diagram.
            _diagram.BeginUpdate();
            
            // Undone newest first, so later operations such as a block placed in an added row are
            // removed before what they rely on.
            for ( int i = ( _operations.Count - 1 ); i >= 0; i-- )
            {
                _operations[ i ].Undo();
            }

            foreach ( IDiagramPreviewable item in _handledItems )
            {
                DetachHandlers( item );
            }
            _handledItems.Clear();
            foreach ( DiagramPreviewableItemGroup group in _groups )
            {
                group.DetachHandlers();
            }
            
            _diagram.EndUpdate();
        }

        DiagramPreviewableItemGroup GetPreviewGroupForItem( IDiagramPreviewable item )
        {
            // Returns the first group that contains the item, or null if none does.
            foreach ( DiagramPreviewableItemGroup group in _groups )
            {
                if ( group.IndexOf( item ) > -1 )
                {
                    return group;
                }
            }

            return null;
        }

        void DetachHandlers( IDiagramPreviewable item )
        {
            item.MouseEnter -= new EventDelegate( IDiagramPreviewable_MouseEnter );
            item.MouseLeave -= new EventDelegate( IDiagramPreviewable_MouseLeave );
            item.DragEnter -= new DragEventDelegate( IDiagramPreviewable_DragEnter );
            item.DragLeave -= new EventDelegate( IDiagramPreviewable_DragLeave );
        }

        void AttachHandlers( IDiagramPreviewable item )
        {
            _handledItems.Add( item );
            item.MouseEnter += new EventDelegate( IDiagramPreviewable_MouseEnter );
            item.MouseLeave += new EventDelegate( IDiagramPreviewable_MouseLeave );
            item.DragEnter += new DragEventDelegate( IDiagramPreviewable_DragEnter );
            item.DragLeave += new EventDelegate( IDiagramPreviewable_DragLeave );
        }

        void HighlightGroupAssociatedWithItem( IDiagramPreviewable item )
        {
            // On enter, the default group is lowlit and the hovered item's group is highlighted;
            // leaving reverses this.
            DiagramPreviewableItemGroup group = GetPreviewGroupForItem( item );

            _diagram.BeginUpdate();

            if ( _defaultGroup != null )
            {
                _defaultGroup.Lowlight();
            }

            if ( group != null )
            {
                group.Highlight();
            }

            _diagram.EndUpdate();
        }

        void LowlightGroupAssociatedWithItem( IDiagramPreviewable item )
        {
            DiagramPreviewableItemGroup group = GetPreviewGroupForItem( item );

            _diagram.BeginUpdate();

            if ( group != null )
            {
                group.Lowlight();
            }
            
            if ( _defaultGroup != null )
            {
                _defaultGroup.Highlight();
            }

            _diagram.EndUpdate();
        }

        void IDiagramPreviewable_MouseLeave( object sender, EventArgs args )
        {
            // Senders that are not previewable are ignored.
            IDiagramPreviewable item = sender as IDiagramPreviewable;
            if ( item == null )
			{
				return;
			}

            this.LowlightGroupAssociatedWithItem( item );
        }

        void IDiagramPreviewable_MouseEnter( object sender, EventArgs args )
        {
            IDiagramPreviewable item = sender as IDiagramPreviewable;
            if ( item == null )
			{
				return;
			}

            this.HighlightGroupAssociatedWithItem( item );
        }

        void IDiagramPreviewable_DragLeave( object sender, EventArgs args )
        {
            IDiagramPreviewable item = sender as IDiagramPreviewable;
            if ( item == null )
			{
				return;
			}

            this.LowlightGroupAssociatedWithItem( item );
        }

        void IDiagramPreviewable_DragEnter( object sender, DragEventArgs args )
        {
            IDiagramPreviewable item = sender as IDiagramPreviewable;
            if ( item == null )
			{
				return;
			}

            this.HighlightGroupAssociatedWithItem( item );
        }
    }
}
