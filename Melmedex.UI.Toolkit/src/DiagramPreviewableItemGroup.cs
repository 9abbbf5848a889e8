using System;
using System.Collections.Generic;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a group of <see cref="IDiagramPreviewable.ShowAsPreview"/> items
    /// such that all the items in that group should be highlighted together.  This allows
    /// the behavior like this:  when the user moves the mouse over a grouped previewed item, 
    /// <b>all</b> the node previewed items in the same group will be highlighted.  This enables
    /// basic support of multiple drop locations by allowing the user to not only change the
    /// visual appearance of a previewed item, but visually indicated whether the entire block,
    /// column, or row might be dropped in a distinct location (if ever the user moves the mouse 
    /// over it)
    /// </summary>
    public class DiagramPreviewableItemGroup : IEnumerable< IDiagramPreviewable >
    {
        DiagramPreview _preview;
        List< IDiagramPreviewable > _items;

        object _tag;

        public event MouseEventDelegate MouseDown;

        public event MouseEventDelegate MouseUp;

        public event MouseEventDelegate MouseDoubleClick;

        public event DragEventDelegate DragDrop;

        internal DiagramPreviewableItemGroup( DiagramPreview preview )
        {
            _preview = preview;
            _items = new List< IDiagramPreviewable >();
        }

        /// <summary>The tag for this group</summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void MakeDefault()
        {
            // Hands this group to the preview, which lowlights the previous default group and
            // highlights this one.
            _preview.DefaultGroup = this;
        }

        /// <summary>
        /// Highlights the previewable items in this group
        /// </summary>
        public void Highlight()
        {
            foreach ( IDiagramPreviewable item in this )
            {
                item.HighlightPreview = true;
            }
        }

        /// <summary>
        /// Lowlights the previewable items in this group
        /// </summary>
        public void Lowlight()
        {
            foreach ( IDiagramPreviewable item in this )
            {
                item.HighlightPreview = false;
            }
        }

        public void Add( IDiagramPreviewable item )
        {
            // Handlers are removed when the preview ends. Adding the same item twice
            // subscribes it twice and stores it twice.
            item.MouseDown += new MouseEventDelegate( OnMouseDown );
            item.MouseUp += new MouseEventDelegate( OnMouseUp );
            item.MouseDoubleClick += new MouseEventDelegate( OnMouseDoubleClick );
            item.DragDrop += new DragEventDelegate( OnDragDrop );

            _items.Add( item );
        }

        internal void DetachHandlers()
        {
            foreach ( IDiagramPreviewable item in _items )
            {
                item.MouseDown -= new MouseEventDelegate( OnMouseDown );
                item.MouseUp -= new MouseEventDelegate( OnMouseUp );
                item.MouseDoubleClick -= new MouseEventDelegate( OnMouseDoubleClick );
                item.DragDrop -= new DragEventDelegate( OnDragDrop );
            }
        }

        public int IndexOf( IDiagramPreviewable item )
        {
            return _items.IndexOf( item );
        }

        #region IEnumerable< IDiagramPreviewable > Members

        public IEnumerator< IDiagramPreviewable > GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        void OnMouseDown( object sender, MouseEventArgs args )
        {
            if ( MouseDown != null )
            {
                // The group is passed as the sender, not the item that raised the event.
                MouseDown( this, args );
            }
        }

        void OnMouseUp( object sender, MouseEventArgs args )
        {
            if ( MouseUp != null )
            {
                MouseUp( this, args );
            }
        }

        void OnMouseDoubleClick( object sender, MouseEventArgs args )
        {
            if ( MouseDoubleClick != null )
            {
                MouseDoubleClick( this, args );
            }
        }

        void OnDragDrop( object sender, DragEventArgs args )
        {
            if ( DragDrop != null )
            {
                DragDrop( this, args );
            }
        }
    }
}
