/*
 * A fixed light-gray corner cell that cannot be selected. It reports its current bounds as its
 * preferred size, or an empty size before it belongs to a grid. It tracks whether it is pressed,
 * setting the flag on mouse down and clearing it on mouse up or on focus loss, and each change
 * marks the cell for repaint. Its mouse handlers return false, leaving the events unconsumed.
 */
namespace Melmedex.UI.Toolkit
{
    using System;

    class GridViewTopLeftHeaderCell : GridViewCell
    {
        private bool _depressed;

        public GridViewTopLeftHeaderCell()
        {
            BackColor = new Melmedex.Utilities.Color (229, 229, 229);
        }

        protected internal override bool IsSelectable
        {
            get
            {
                return false;
            }
        }

        public override Melmedex.UI.Toolkit.Drawing.SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {
            if( ParentGridView == null )
            {
                return new Melmedex.UI.Toolkit.Drawing.SizeF ();
            }
            return Bounds.Size;
        }

        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown (args);
            Depressed = true;
            return false;
        }

        protected override bool OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp (args);
            Depressed = false;
            return false;
        }

        protected override void OnLostFocus (EventArgs args)
        {
            base.OnLostFocus (args);
            Depressed = false;
        }

        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            base.OnPaint (graphics);
        }

        private bool Depressed
        {
            get { return _depressed; }
            set 
            {
                // Repaints only on a real change.
                if( value != Depressed )
                {
                    _depressed = value;
                    MarkCellDirty ();
                }
            }
        }
    }
}
