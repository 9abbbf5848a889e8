/*
 * A text cell that draws optional text and an image with alignment, ellipsis, wrapping and an
 * optional password mask, and edits its text in place through a GridViewEditEngine that it serves
 * as IEditorHost. Layout is derived in a chain: AvailableTextBounds trims the client area for a
 * side image, TextBounds places the measured text inside it, and ImageBounds places the image next
 * to that text. Painting, hit tests, preferred size and the editor's bounds all read from this
 * chain. Editing starts from a typed edit key or character, or from the reclick timer armed by a
 * mouse down and started by a mouse up on the text of a selected, focused cell. _editText, when
 * set, overrides Text as the value being edited.
 */
namespace Melmedex.UI.Toolkit
{
    using System;
    using System.Linq;
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.InPlaceEditing;

    public class GridViewTextCell : GridViewCell, IGridViewEditableItem, IEditorHost
    {
        public enum ImagePosition
        {
            Left,
            Right
        };

        /// <summary>
        /// Null until set; while it is null, the edit value and EditText fall back to Text.
        /// </summary>
        string _editText;
        Image _image;
        Melmedex.UI.Toolkit.Drawing.Size _imageSize;
        Alignment _textAlignment;
        ImagePosition _imagePosition;
        bool _useEllipsis;
        /// <summary>
        /// Each character of a masked string is replaced by this one, so the mask shows the length
        /// of the text but none of its content.
        /// </summary>
        private static char _maskChar = '●';

        /// <summary>
        /// Assigned to Padding by the constructor of every new text cell.
        /// </summary>
        internal static Padding DefaultPadding = new Padding(5,5,2,2);
        internal static Alignment DefaultTextAlignment = Alignment.MiddleCenter;
        GridViewEditEngine _editEngine;
        /// <summary>
        /// Armed by a left mouse down on the text of a selected, focused cell and consumed by the
        /// next mouse up; the first click, which selects the cell, never arms it.
        /// </summary>
        bool _startReclickTimerOnMouseUp = false;

        protected const int PADDING_BETWEEN_IMAGE_AND_TEXT = 5;

        #region Public API
        public GridViewTextCell()
        {
            Padding = DefaultPadding;
            _useEllipsis = true;
            _imagePosition = ImagePosition.Left;
            _textAlignment = DefaultTextAlignment;
            // The engine is built around this cell, which implements IEditorHost below.
            _editEngine = new GridViewEditEngine (this, EditEngine.EditorType.Text);
        }

        /// <summary>
        /// Runs the default constructor first, so padding, alignment and the edit engine exist
        /// before Text is assigned.
        /// </summary>
        public GridViewTextCell(string text): this()
        {
            Text = text;
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                // Compares references, so assigning the same image object again does no work.
                // _image must be set before CacheImageSize, which reads the size through the Image
                // property.
                if( ! ReferenceEquals(value, Image) )
                {
                    _image = value;
                    CacheImageSize ();
                    MarkCachedSizeInvalid ();
                    MarkCellDirty ();
                }
            }
        }

        public virtual ImagePosition RelativeImagePosition
        {
            get { return _imagePosition; }
            set 
            {
                if( value != RelativeImagePosition )
                {
                    _imagePosition = value;
                    MarkCellDirty ();
                }
            }
        }

        public virtual Alignment TextAlignment
        {
            get { return _textAlignment;}
            set
            {
                if( value != TextAlignment )
                {
                    _textAlignment = value;
                    MarkCellDirty ();
                }
            }
        }

        public override Melmedex.UI.Toolkit.Drawing.Rectangle ExpansionBoxBounds
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.RectangleF cellBounds = ClientBounds;
                Melmedex.UI.Toolkit.Drawing.RectangleF expBounds = base.ExpansionBoxBounds;

                // The box keeps its base horizontal position; only its vertical position follows
                // the text alignment.
                int xPosition = ( int ) expBounds.X;
                int yPosition = 0;

                // Middle alignments centre the box. Top alignments put it half a box height below
                // the top. Bottom alignments put its top 1.5 box heights above the cell bottom,
                // leaving half a box height under it.
                if ( TextAlignment == Alignment.MiddleLeft || TextAlignment == Alignment.MiddleRight || TextAlignment == Alignment.MiddleCenter )
                {
                    yPosition = (int)( cellBounds.Y + ( cellBounds.Height - expBounds.Height ) / 2 );
                }
                else if ( TextAlignment == Alignment.TopLeft || TextAlignment == Alignment.TopRight || TextAlignment == Alignment.TopCenter )
                {
                    yPosition = (int)( cellBounds.Y + ( expBounds.Height / 2 ) );
                }
                else
                {
                    yPosition = (int)( cellBounds.Y + ( cellBounds.Height - ( 1.5f * expBounds.Height ) ) );
                }

                // When the cell is too short for the chosen spot, the box is centred instead.
                // Example: Y 10, height 20, box 16, bottom alignment gives 10 + 20 - 24 = 6, which
                // is above 10, so the box is centred at 12.
                if ( yPosition < cellBounds.Y )
                {
                    yPosition = (int)( cellBounds.Y + ( cellBounds.Height - expBounds.Height ) / 2 );
                }

                return new Melmedex.UI.Toolkit.Drawing.Rectangle(xPosition, yPosition, (int) expBounds.Width, (int) expBounds.Height);
            }
        }

        public bool UseEllipsis
        {
            get
            {
                return _useEllipsis;
            }
            set
            {
                if( value != UseEllipsis)
                {
                    _useEllipsis = value;
                    MarkCellDirty ();
                }
            }
        }

        public bool PasswordMask
        {
            get;
            set;
        }

        #region Tool Tips
        protected internal override string GetToolTipTextForPoint (Melmedex.UI.Toolkit.Drawing.PointF pt)
        {
            // The tooltip shows one mask character per character of Text, never the text itself.
            if (PasswordMask)
            {
                return new string (_maskChar, Text.Length);
            }
            return base.GetToolTipTextForPoint (pt);
        }
        #endregion

        #region Edit operations
        public string EditText
        {
            get
            {
                // Masking applies only to this getter; the editor code below reads the unmasked
                // value from _editText or Text.
                string editText = _editText ?? Text;
                if (PasswordMask)
                {
                    return new string(_maskChar, editText.Length);
                }
                return editText;
            }
            set
            {
                if (value != _editText)
                {
                    _editText = value;
                }
            }
        }

        public bool IsEditing
        {
            get { return _editEngine.Editing; }
        }

        public void BeginEdit ()
        {
            _editEngine.BeginEdit ();
        }
        
        bool _readonlyBeforeEdit = false;
        public void BeginEdit(bool ignoreReadOnly)
        {
            // ReadOnly is lifted only for this edit; the flag records this so that
            // ProcessAfterEndEdit can set it back once editing ends.
            if( ignoreReadOnly && ReadOnly )
            {
                _readonlyBeforeEdit = true;
                ReadOnly = false;
            }

            _editEngine.BeginEdit ();
        }

        public void BeginEdit (string initValue, bool select)
        {
            // The default input handler calls this on Backspace with an empty value and no
            // selection, so the edit starts cleared.
            _editEngine.BeginEdit (initValue, select, EditEngine.BeginEditReason.Unknown);
        }

        public override void EndEdit ()
        {
            _editEngine.EndEdit ();
        }

        public override void EndEdit (bool cancelled)
        {
            _editEngine.EndEdit (cancelled);
        }
        #endregion
        #endregion

        #region Internal
        internal override void ProcessAfterEndEdit (EditEngine.EndEditReason reason)
        {
            // Restores ReadOnly whatever the end-edit reason, whether committed or cancelled.
            if( _readonlyBeforeEdit )
            {
                _readonlyBeforeEdit = false;
                ReadOnly = true;
            }
        }

        /// <summary>
        /// Text cells can always be selected, so the input handlers' mouse and keyboard selection
        /// reaches them.
        /// </summary>
        protected internal override bool IsSelectable
        {
            get { return true; }
        }

        protected Melmedex.UI.Toolkit.Drawing.SizeF ImageSize
        {
            get
            {
                return (Melmedex.UI.Toolkit.Drawing.SizeF)_imageSize;
            }
        }

        public override Melmedex.UI.Toolkit.Drawing.SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {
			Melmedex.UI.Toolkit.Drawing.SizeF size;

			// Inside a grid, the cached TextSize is used, or UnwrappedTextSize when unwrapped text
			// is forced; a detached cell measures Text directly with a generic graphics object.
			if( ParentGridView != null )
			{
				if( forceUnwrappedText )
				{
					size = UnwrappedTextSize;
				}
				else
				{
					size = TextSize;
				}
			}
			else
			{
				size = Melmedex.UI.Toolkit.Drawing.Graphics.MeasureStringWithNonspecificGraphics(Text,Font);
			}

			size.Width += 1;

			size.Height += 1;

			if( Image != null )
			{
				// Centred text needs room for the image on both sides to stay centred, so the
				// image width plus padding is reserved twice. A 16-pixel image adds (16 + 5) * 2 =
				// 42 pixels, against 21 for left or right alignment.
				if(TextAlignment == Alignment.TopCenter || TextAlignment == Alignment.MiddleCenter ||TextAlignment == Alignment.BottomCenter )
				{
					// add some width to the width of the bounding box for the text so there is
					// space for the image
					size.Width += (_imageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT)*2;
				}
				else
				{
					// add some width to the width of the bounding box for the text so there is
					// space for the image
					size.Width += _imageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT;
				}

				if( size.Height < _imageSize.Height )
				{
					size.Height = _imageSize.Height;
				}
			}

			return size;
        }

        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            base.OnPaint (graphics);
			// While editing, the editor control shows the text, so only the image is drawn.
			if (!_editEngine.Editing)
            {
		        // Raw Text is drawn when the grid has wrapping turned off or this cell does not
		        // wrap; otherwise RenderedText is drawn.
		        DrawText(!ParentGridView.TextWrapEnabled || this.TextWrap == TextWrap.None ? Text : RenderedText, Font, graphics);
            }
            DrawImage(graphics);
        }
        #endregion
        
        #region User input
        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown (args);
            if( args.Button == Melmedex.UI.Toolkit.MouseButton.Left )
            {
                // The reclick edit is armed only for a cell that is already selected and focused,
                // so the click that selects a cell never arms it.
                if (Selected && Focused)
                {
					if (TextBounds.Contains (args.Location))
	                {
	                    _startReclickTimerOnMouseUp = true;
	                }
            }
            }
            // Never consumes the event.
            return false;
        }

        protected override bool OnMouseUp (WorldMouseEventArgs args)
        {
            base.OnMouseUp (args);
            bool handled = false;
            // Ctrl releases and non-left buttons never start the timer. The pointer must still be
            // over the text on release, so dragging off it cancels the edit.
            if (args.Button == Melmedex.UI.Toolkit.MouseButton.Left && !args.MouseEventArgs.Modifiers.HasFlag (Keys.Control))
            {
                if( _startReclickTimerOnMouseUp )
                {
                    if (TextBounds.Contains (args.Location))
                    {
                        _editEngine.StartReClickEditTimer ();
                        handled = true;
                    }
                }
            }
            // Cleared on every mouse up, so one arming covers only one click.
            _startReclickTimerOnMouseUp = false;
            return handled;
        }

        protected override bool OnMouseDoubleClick (WorldMouseEventArgs args)
        {
            // A double click cancels any pending reclick edit, so no timed edit start follows it.
            _startReclickTimerOnMouseUp = false;
            _editEngine.StopReClickEditTimer ();
            return base.OnMouseDoubleClick (args);
        }

        protected override bool OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            if (_editEngine.IsEditKey(args.KeyCode))
            {
                // An edit key starts editing with the current text selected. The unmasked text
                // is used, since EditText returns mask characters for a masked cell.
                _editEngine.BeginEdit (_editText ?? Text, true, EditEngine.BeginEditReason.Keyboard);
                return true;
            }
            return false;
        }

        protected override bool OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);
            if (_editEngine.IsEditCharacter (args.Character))
            {
                // The typed character becomes the whole initial value, unselected, so the old text
                // is replaced.
                _editEngine.BeginEdit (args.Character.ToString(), false, EditEngine.BeginEditReason.Keyboard);
                return true;
            }
            return false;
        }

        protected override void OnReadOnlyChanged (EventArgs args)
        {
            base.OnReadOnlyChanged (args);
            // Keeps the engine's editable flag in step with ReadOnly.
            _editEngine.Editable = !ReadOnly;
        }

        protected override void OnDeleteValue ()
        {
            base.OnDeleteValue ();
            // Deletion goes through the same after-edit path as a finished edit, with an empty
            // value, so listeners can cancel it or substitute another value; Text is then set from
            // whatever value they leave.
            GridViewCellEditEventArgs ea = new GridViewAfterCellEditEventArgs (this, string.Empty, EditEngine.EndEditReason.Unknown);
            ParentGridView.ProcessAfterCellEdit (ea);
            if( ea.CancelEdit )
            {
                return;
            }
            Text = ea.Value.ToString ();
        }
        #endregion
        
        #region Cell area helpers

        /// <summary>
        /// Calculates the text bounds taking text alignment into account and biasing towards the top
        /// left of the cell client bounds if there is not enough room.
        /// </summary>
        protected internal virtual Melmedex.UI.Toolkit.Drawing.RectangleF TextBounds
        {
            get
            {
                if (IsEditing)
                {
                    // While editing, the text area is the editor control's bounds converted to
                    // world coordinates and shifted horizontally: under Qt by +4 with a left image
                    // or -4 with a right image, otherwise by -2 or 0.
                    return ParentGridView.WorldConverter.TransformToWorldRect (RectangleF.Offset (_editEngine.Editor.Control.Bounds, 
                                                                    Application.IsUsingQt ? (RelativeImagePosition == ImagePosition.Left ? 4 : -4) : (RelativeImagePosition == ImagePosition.Left ? -2 : 0), 0));
                }
                Melmedex.UI.Toolkit.Drawing.RectangleF cellClientBounds = ClientBounds;
                Melmedex.UI.Toolkit.Drawing.SizeF textSize = TextSize;
                Melmedex.UI.Toolkit.Drawing.RectangleF avail = AvailableTextBounds;
                float textHeight = textSize.Height;
                float textWidth = textSize.Width;
                float textX = 0;
                // Horizontal placement within the available area. Example: avail X 20, width 100,
                // text width 40 gives 20 for left, 20 + 30 = 50 for centre, and 120 - 40 = 80 for
                // right.
                switch( TextAlignment )
                {
                    case Alignment.TopLeft:        // left aligned at top.
                    case Alignment.MiddleLeft:     // left aligned at middle.
                    case Alignment.BottomLeft:     // left aligned at bottom.
                        textX = avail.X;
                        break;
                    case Alignment.TopCenter:
                    case Alignment.MiddleCenter:
                    case Alignment.BottomCenter:
                        textX = avail.X + ( avail.Width - textSize.Width ) / 2;
                        break;
                    case Alignment.TopRight:
                    case Alignment.MiddleRight:
                    case Alignment.BottomRight:
                        textX = avail.Right - textSize.Width;
                        break;
                }
                // Top alignment uses the client top, which equals avail.Y because
                // AvailableTextBounds never moves Y. Middle alignment centres the text in the
                // available height, and bottom alignment sits it on the bottom edge.
                float textY = cellClientBounds.Y;
                switch( TextAlignment )
                {
                    case Alignment.TopLeft:
                    case Alignment.TopCenter:
                    case Alignment.TopRight:
                    {
                        textY = cellClientBounds.Top;
                        break;
                    }
                    case Alignment.MiddleLeft:
                    case Alignment.MiddleCenter:
                    case Alignment.MiddleRight:
                        textY = avail.Y + ( avail.Height - textSize.Height ) / 2;
                        break;
                    case Alignment.BottomLeft:
                    case Alignment.BottomCenter:
                    case Alignment.BottomRight:
                        textY = avail.Bottom - textSize.Height;
                        break;
                }

                // With tree styling, text wider than the available area that would start left of
                // it is clipped to start at avail.Left, and its width is narrowed by the overhang.
                if (UseTreeStyling && textX < avail.Left)
                {
                    textWidth -= avail.Left - textX;
                    textX = avail.Left;
                }
                // The rectangle is grown by one pixel upward.
                textY --;
                textHeight ++;
                return new RectangleF (textX, textY, textWidth, textHeight);
            }
        }

        /// <summary>
        /// Calculates the rectangle available for the text.  Takes into account image size and position.
        /// </summary>
        protected internal virtual Melmedex.UI.Toolkit.Drawing.RectangleF AvailableTextBounds
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.RectangleF cellClientBounds = ClientBounds;
                if( Image != null )
                {
                    // Image space is removed only when the image sits on the side the text is
                    // aligned to. A left image with left alignment moves X right and narrows the
                    // width; a right image with right alignment only narrows it. A 16-pixel image
                    // takes 16 + 5 = 21 pixels. Other combinations keep the full client area, and
                    // ImageBounds puts the image beside the text instead.
                    float ImageOffsetFromEdge = ImageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT;
                    if( RelativeImagePosition == ImagePosition.Left )
                    {
                        if( ( TextAlignment == Alignment.TopLeft )
                            || ( TextAlignment == Alignment.MiddleLeft )
                            || ( TextAlignment == Alignment.BottomLeft )
                            )
                        {
                            cellClientBounds.Width -= ImageOffsetFromEdge;
                            cellClientBounds.X += ImageOffsetFromEdge;
                        }
                    }
                    else if( RelativeImagePosition == ImagePosition.Right )
                    {
                        if( ( TextAlignment == Alignment.TopRight )
                            || ( TextAlignment == Alignment.MiddleRight )
                            || ( TextAlignment == Alignment.BottomRight )
                            )
                        {
                            cellClientBounds.Width -= ImageOffsetFromEdge;
                        }
                    }
                }
                return cellClientBounds;
            }
        }

        /// <summary>
        /// Returns a rectangle at the topLeft of the cell client bounds that
        /// is the size of ImageSize.
        /// </summary>
        protected Melmedex.UI.Toolkit.Drawing.RectangleF ImageBounds
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.RectangleF cellClientBounds = ClientBounds;
                Melmedex.UI.Toolkit.Drawing.RectangleF textBounds = TextBounds;
                float imageX = cellClientBounds.X;
                // With a text rectangle of nonzero width, the image sits beside it, 5 pixels away
                // on the chosen side; otherwise it is placed in the client area by TextAlignment
                // alone.
                if( textBounds.Width != 0 )
                {
                    switch( RelativeImagePosition )
                    {
                        case ImagePosition.Left:
                            imageX = TextBounds.Left - ( ImageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT );
                            break;
                        case ImagePosition.Right:
                            imageX = TextBounds.Right + PADDING_BETWEEN_IMAGE_AND_TEXT;
                            break;
                    }
                }
                else
                {
                    switch( TextAlignment )
                    {
                        case Alignment.TopLeft:        // left aligned at top.
                        case Alignment.MiddleLeft:     // left aligned at middle.
                        case Alignment.BottomLeft:     // left aligned at bottom.
                            imageX = cellClientBounds.X;
                            break;
                        case Alignment.TopCenter:
                        case Alignment.MiddleCenter:
                        case Alignment.BottomCenter:
                            imageX = cellClientBounds.X + ( cellClientBounds.Width - ImageSize.Width ) / 2;
                            break;
                        case Alignment.TopRight:
                        case Alignment.MiddleRight:
                        case Alignment.BottomRight:
                            imageX = cellClientBounds.Right - ImageSize.Width;
                            break;
                    }
                }
                float imageY = cellClientBounds.Y;
                switch( TextAlignment )
                {
                    case Alignment.TopLeft:
                    case Alignment.TopCenter:
                    case Alignment.TopRight:
                    {
                        imageY = cellClientBounds.Y;
                        break;
                    }
                    case Alignment.MiddleLeft:
                    case Alignment.MiddleCenter:
                    case Alignment.MiddleRight:
                        imageY = cellClientBounds.Y + ( cellClientBounds.Height - ImageSize.Height ) / 2;
                        break;
                    case Alignment.BottomLeft:
                    case Alignment.BottomCenter:
                    case Alignment.BottomRight:
                        imageY = cellClientBounds.Bottom - ImageSize.Height;
                        break;
                }
                // An image taller than the cell can start above it, for example when bottom
                // aligned; it is then centred, overflowing equally at top and bottom. Example:
                // client Y 0, height 10, image 16 high: bottom gives -6, centred gives -3.
                if (imageY < cellClientBounds.Y)
                {
                    imageY = cellClientBounds.Y + ( cellClientBounds.Height - ImageSize.Height ) / 2;
                }
                return new RectangleF (imageX, imageY, ImageSize.Width, ImageSize.Height);
            }
        }

        protected virtual void DrawText(string text, Melmedex.UI.Toolkit.Drawing.Font font, Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            // Nothing is drawn for empty text or for a text rectangle without positive width and
            // height.
            if (string.IsNullOrEmpty (text))
            {
                return;
            }

            Melmedex.UI.Toolkit.Drawing.RectangleF bounds = TextBounds;
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            string displayText = string.Empty;
            // A mask replaces the text with the same number of mask characters and skips ellipsis
            // and wrapping.
            if (PasswordMask)
            {
                displayText = new String(_maskChar, text.Length);
            }
            else if (TextWrap == TextWrap.None)
            {
                // Without wrapping, the text is cut with an ellipsis to the rectangle width plus
                // one pixel of tolerance.
                displayText = UseEllipsis ? TextRenderer.GetStringWithEllipsis (graphics, font, text, bounds.Width + 1)
                                          : text;
            }
            else
            {
                Melmedex.UI.Toolkit.Drawing.SizeF textSize = TextSize;
                // Wrapped text that fits whole, within one pixel, is drawn unchanged.
                if (textSize.Width <= bounds.Width + 1 &&
                    textSize.Height <= bounds.Height + 1)
                {
                    displayText = text;
                }
                else 
                {
                    // Otherwise the lines split on newline are added one at a time, each
                    // ellipsised to the width and joined with Environment.NewLine, while the
                    // measured height still fits; the first line is always kept.
                    var rows = text.Split ("\n".ToCharArray (), StringSplitOptions.None);
                    for (int i = 0; i < rows.Length; i++)
                    {
                        string snippet = UseEllipsis ? TextRenderer.GetStringWithEllipsis (graphics, font, rows[i], bounds.Width + 1)
                                                     : rows[i];
                        var textToCheck = string.Format ("{0}{1}{2}", displayText, (i == 0 ? string.Empty : Environment.NewLine), snippet);
                        if (i == 0 || TextRenderer.MeasureText (graphics, font, textToCheck).Height <= bounds.Height + 1)
                        {
                            displayText = textToCheck;
                        }
                        else
                        {
                            // A line that no longer fits ends the loop. If the kept text already
                            // ends in an ellipsis it is left as is; otherwise the last kept line
                            // is cut off at its last occurrence and replaced by an ellipsised copy
                            // ending in dots. Example: lines a, b, c with room for two turn a
                            // NewLine b into a NewLine followed by the ellipsised b.
                            if (displayText.EndsWith ("..."))
                            {
                                break;
                            }

                            displayText = string.Format ("{0}{1}", displayText.Substring (0, displayText.LastIndexOf (rows[i-1])), 
                                                                    TextRenderer.GetStringWithEllipsis (graphics, font, rows[i-1]+"...", bounds.Width + 1));
                            break;
                        }
                    }
                }
            }

            // The format and pen are created on each call and disposed after drawing.
            Melmedex.UI.Toolkit.Drawing.StringFormat format = new Melmedex.UI.Toolkit.Drawing.StringFormat ();
            format.ApplyAlignment (TextAlignment);

            var textPen = new Melmedex.UI.Toolkit.Drawing.Pen(ForeColor);
            TextRenderer.DrawText (graphics, textPen, font, bounds, format, displayText);
            format.Dispose ();
            textPen.Dispose ();
        }

        private void DrawImage(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (Image == null) 
            {
                return;
            }
            // The float bounds are truncated to an integer rectangle for drawing.
            graphics.DrawImage (Image, Melmedex.UI.Toolkit.Drawing.Rectangle.Truncate (ImageBounds));
        }

        private void CacheImageSize()
        {
            // An empty size stands for no image.
            if( _image == null )
            {
                _imageSize = Melmedex.UI.Toolkit.Drawing.Size.Empty;
            }
            else
            {
                _imageSize = Image.Size;
            }
        }
        #endregion

        #region Helper interface implementations
        /// <summary>
        /// The grid hosts the editor control.
        /// </summary>
        UserControl IEditorHost.HostControl
        {
            get { return ParentGridView; }
        }

        GridView IGridViewEditableItem.ParentGridView
        {
            get { return ParentGridView; }
        }

        object IEditorHost.CurrentValue
        {
            get
            {
                // The editor starts from the unmasked text, so committing it keeps the value.
                return _editText ?? Text;
            }
            set
            {
                // A non-string value becomes null. EditText is updated only when an edit-text
                // override already exists, and Text is always set.
                string editText = value as string;
                 if( _editText != null )
                 {
                     EditText = editText;
                 }
                 Text = editText;
            }
        }

        object IEditorHost.Alignment
        {
            get { return TextAlignment; }
        }

        Melmedex.UI.Toolkit.Drawing.RectangleF IEditorHost.InPlaceEditingControlBounds
        {
            // The editor starts on the text rectangle and, since its bounds are dynamic, may grow
            // up to the available text area; there is no minimum.
            get { return TextBounds; }
        }

        bool IEditorHost.DynamicallyChangeEditingControlBounds
        {
            get { return true; }
        }

        Melmedex.UI.Toolkit.Drawing.RectangleF IEditorHost.InPlaceEditingControlMaximumBounds
        {
            get { return AvailableTextBounds; }
        }

        Melmedex.UI.Toolkit.Drawing.RectangleF IEditorHost.InPlaceEditingControlMinimumBounds
        {
            get { return Melmedex.UI.Toolkit.Drawing.RectangleF.Empty; }
        }

        void IEditorHost.ProcessInPlaceEditingControlBoundsChanged()
        {
            // Repaints the cell, because the text and image layout while editing is derived from
            // the editor's bounds.
            MarkCellDirty ();
        }
        #endregion
    }
}
