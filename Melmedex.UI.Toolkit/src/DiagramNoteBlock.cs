namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Summary description for DiagramNoteBlock.
    /// </summary>
    public class DiagramNoteBlock : DiagramBlock
    {
    	private Padding _padding;
    	
        /// <summary>
        /// Constructor
        /// </summary>
        public DiagramNoteBlock()
        {
        	// The padding is 30 on each side.
        	_padding = new Padding(30, 30, 30, 30);
        }
        
        /// <summary>
        /// Is the <see cref="DiagramNoteBlock"/> selectable
        /// </summary>
        protected internal override bool IsSelectable
        { get { return false; } }
        
        /// <summary>
        /// Is the <see cref="DiagramNoteBlock"/> editable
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
        	// With no text or no font the measured size is empty, so the preferred size falls back
        	// to 10 by 10.
        	return GetTextSize().Width + 10;
        }
        
        /// <summary>
        /// Returns the preferred height of the block.
        /// </summary>
        protected override float GetPreferredHeight()
        {
        	return GetTextSize().Height + 10;
        }
      
        protected override void OnPaint(Drawing.Graphics graphics)
        {
			base.OnPaint (graphics);
			var bounds = Bounds;

			graphics.FillRectangle(Drawing.Brushes.Yellow, bounds);
			graphics.DrawRectangle(Drawing.Pens.Black, bounds);
			graphics.DrawText(Drawing.Pens.Black, Font, bounds, Text);
        }
        
        protected override void OnFontChanged()
        {
			base.OnFontChanged ();
			// The cached size is cleared before the repaint request, so the next layout
			// re-measures the new text or font.
			MarkCachedSizeInavlid();
			MarkBlockDirty();
        }
        
        protected override void OnTextChanged()
        {
			base.OnTextChanged();
			MarkCachedSizeInavlid();
        	MarkBlockDirty();
        }
        
        private Drawing.SizeF GetTextSize()
        {
        	if (Text == null || Text.Length == 0 || Font == null)
        	{
        		return Drawing.SizeF.Empty;
        	}
			
			// The text is measured without the target Graphics. The painted size can therefore
			// differ slightly from the measured one.
			return Drawing.Graphics.MeasureStringWithNonspecificGraphics(Text, Font);
        }
    }
}
