/*
 * A grid cell that shows text between an optional 16x16 left and right image, with two small
 * corner triangles, and edits its text in place through a DiagramEditEngine it owns. Changes that
 * affect size go through TextOrFontChanged, which acts only once the cell belongs to a grid block.
 * Mouse handling is split into two steps: OnMouseDown records in three flags where a press began,
 * and OnMouseUp acts only if the release lands in the same region, then clears the flags. A click
 * on the text of an already selected cell starts the engine's reclick timer, while F2 or an edit
 * character starts editing at once. The cell also serves as the editor's IEditorHost, supplying
 * bounds, alignment and value.
 */
using System;

using Melmedex.UI.Toolkit.Diagrams;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Input;
using Melmedex.UI.Toolkit.InPlaceEditing;

#region Namespace UIToolkit

using Image = Melmedex.UI.Toolkit.Image;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a cell that contains text and/or images 
    /// </summary>
    public class DiagramGridBlockTextCell : DiagramGridBlockCell, IEditorHost, IDiagramEditableItem
    {
        #region Constructors and Destructors

        /// <summary>
        /// The edit engine is created here with this cell as its host and lives as long as the
        /// cell. This is why ReadOnly, BeginEdit and EndEdit call it without a null check.
        /// </summary>
        public DiagramGridBlockTextCell()
        {
            _text = String.Empty;
            _textAlignment = Alignment.MiddleLeft;
            _editEngine = new DiagramEditEngine(this, EditEngine.EditorType.Text);
        }

        /// <summary>
        /// Initializes a new GridBlockCell with the specified text
        /// </summary>
        /// <param name="text">String the text</param>
        public DiagramGridBlockTextCell(string text) :
            this()
        {
            // Assigning through the setter means null is stored as empty text, and the size is
            // updated if the cell is already attached.
            this.Text = text;
        }

        #endregion

        #region Public Properties

        public string Text
        {
            get
            {
                return _text;
            }
            // Unlike row and column headers, there is no default fallback here. The value is
            // stored as given, except that null is stored as empty text.
            set
            {
                if ((value ?? String.Empty) != _text)
                {
                    _text = value ?? String.Empty;
                    // The size update runs only on a real change, so assigning the same text again
                    // neither re-measures nor redraws.
                    TextOrFontChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets text alignment option
        /// </summary>
        public Melmedex.UI.Toolkit.Alignment TextAlignment
        {
            get
            {
                return _textAlignment;
            }
            set
            {
                // An alignment change is treated like a text change: the cached size is
                // invalidated and the cell is marked dirty.
                if (value != this.TextAlignment)
                {
                    _textAlignment = value;
                    TextOrFontChanged();
                }
            }
        }

        /// <summary>
        /// Set this property to true to disable any in-place editing.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                // The flag lives only in the edit engine; the cell keeps no copy of it.
                this._editEngine.ReadOnly = value;
            }
            get
            {
                return this._editEngine.ReadOnly;
            }
        }

        /// <summary>
        /// The image on the left side of the cell
        /// </summary>
        public Image LeftImage
        {
            get
            {
                return _leftImage;
            }
            set
            {
                // Only a redraw is requested here, not a size update. GetPreferredSize reserves
                // the left image slot whether or not an image is set, so the image never changes
                // the size.
                if (value != LeftImage)
                {
                    _leftImage = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// The image on the right side of the cell.
        /// If the RightImage is non-null, the cell will have a 'button' like appearance
        /// </summary>
        public Image RightImage
        {
            get
            {
                return _rightImage;
            }
            set
            {
                // Unlike LeftImage, a change here goes through TextOrFontChanged, so the cached
                // size is invalidated as well as the cell redrawn.
                if (value != RightImage)
                {
                    _rightImage = value;
                    TextOrFontChanged();
                }
            }
        }

        /// <summary>
        /// Initiates an in-place edit.
        /// </summary>
        public void BeginEdit()
        {
            _editEngine.BeginEdit();
        }

        public void EndEdit()
        {
            _editEngine.EndEdit();
        }

        /// <summary>
        /// The cancelled flag is passed straight to the engine, which decides whether the edited
        /// value is kept.
        /// </summary>
        public void EndEdit(bool cancelled)
        {
            _editEngine.EndEdit(cancelled);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region Internal Methods

        protected internal override bool IsSelectable
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The base handler runs first, then the text is re-measured with the new font.
        /// </summary>
        protected override void OnFontChanged()
        {
            base.OnFontChanged();

            TextOrFontChanged();
        }

        protected override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);

            // Clearing the flags here means that a press started in this cell cannot take effect
            // as a click after the pointer has left it.
            ClearMouseDownTrackers();
        }

        /// <summary>
        /// The regions are tested in a fixed order. A right press on the right image is ignored
        /// first. Next comes the What's This triangle, but only while the diagram shows those
        /// triangles, then the notes triangle. Any other press can arm the reclick. The method
        /// always returns false, so a press is never reported as handled here.
        /// </summary>
        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);

            // A right click on the right image is not tracked here
            if (args.Button == MouseButton.Right && RightImageBounds.Contains(args.Location))
            {
            }
            else if (ParentDiagram != null && ParentDiagram.ShowWhatsThisTriangles &&
                    _whatsThisTriangleHitBounds.Contains(args.Location) == true)
            {
                // The triangle hit bounds are set each time the triangle is drawn, so these tests
                // use the position from the last paint.
                _mouseIsDownInWhatsThisTriangle = true;
            }
            else if (ParentDiagram != null &&
                    _notesTriangleHitBounds.Contains(args.Location) == true)
            {
                _mouseIsDownInNotesTriangle = true;
            }
            else
            {
                // Only a plain left press counts; presses with Ctrl, Shift or other modifiers
                // never arm the reclick.
                if (args.Button == MouseButton.Left && args.MouseEventArgs.Modifiers == Keys.None)
                {
                    // The reclick is armed only when the press falls on the text area and Selected
                    // is already true at this point.
                    if (this.TextBounds.Contains(args.Location) && this.Selected)
                    {
                        _startReclickTimerOnMouseUp = true;
                    }                        
                }            
            }
            return false;
        }

        protected override bool OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);

            bool handled = false;

            // What's This help is shown only if both press and release are inside the triangle and
            // the cell has help text.
            if (_mouseIsDownInWhatsThisTriangle && _whatsThisTriangleHitBounds.Contains(args.Location) && this.WhatsThisText.Length != 0)
            {
                ShowWhatsThis();
                handled = true;
            }
            else if (_mouseIsDownInNotesTriangle && _notesTriangleHitBounds.Contains(args.Location))
            {
                // The notes action follows the same rule: press and release must both be inside
                // the notes triangle.
                ShowNotesText("");
                handled = true;
            }
            else 
            {
                if (args.Button == MouseButton.Left)
                {
                    if (this._startReclickTimerOnMouseUp)
                    {
                        if (this.TextBounds.Contains(args.Location))
                        {
                            // Editing does not start on mouse up directly; the engine's reclick
                            // timer is started instead, and OnMouseDoubleClick stops it again if a
                            // double click follows.
                            _editEngine.StartReClickEditTimer();
                            handled = true;
                        }                        
                    }
                }                
            }

            // The flags are cleared on every release, handled or not, so each press is evaluated
            // on its own.
            ClearMouseDownTrackers();

            return handled;
        }

        protected override bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            // Disarming before the timer is stopped keeps a later mouse up in this double click
            // from restarting it.
            _startReclickTimerOnMouseUp = false;

            _editEngine.StopReClickEditTimer();

            return base.OnMouseDoubleClick(args);
        }

        protected override bool OnKeyDown(KeyEventArgs args)
        {
            // F2 starts editing and reports the key as handled; every other key goes to the base
            // handler.
            if (args.KeyCode == Keys.F2)
            {
                _editEngine.BeginEdit();
                return true;
            }

            return base.OnKeyDown(args);
        }

        protected override bool OnKeyPress(KeyPressEventArgs args)
        {
            // A character the engine accepts for editing opens the editor with that character as
            // the starting text, with the reason recorded as Keyboard.
            if (_editEngine.IsEditCharacter(args.Character) == true)
            {
                _editEngine.BeginEdit(args.Character.ToString(), false, EditEngine.BeginEditReason.Keyboard);

                return true;
            }

            return base.OnKeyPress(args);
        }

        #endregion

        #region Implementation - Methods

        const int PADDING_BETWEEN_TEXT_AND_IMAGE = 5;
        const int PADDING_BETWEEN_LEFT_EDGE_AND_IMAGE = 5;
        /// <summary>
        /// Both images occupy a fixed 16x16 slot. The left slot begins 5 units from the left edge
        /// and the text begins 5 units after it, 26 units in total.
        /// </summary>
        const float IMAGE_WIDTH = 16.0f;
        const float IMAGE_HEIGHT = 16.0f;
        const float WHATS_THIS_TRIANGLE_HITBOUNDS_WIDTH = 10.0f;
        const float WHATS_THIS_TRIANGLE_HITBOUNDS_HEIGHT = 10.0f;

        /// <summary>
        /// Text 40x14 gives a width of 40+5+16+5+5=71 and a height raised to the 22 minimum, then
        /// 15+16+4 more for the right image area. The result is 106x22. Without a font the result
        /// is SizeF.Empty.
        /// </summary>
        protected override SizeF GetPreferredSize()
        {
            Font font = this.Font;
            if (font == null)
            {
                return SizeF.Empty;
            }

            // Determine the area that the text will take when rendered
            SizeF preferredSize = Graphics.MeasureStringWithNonspecificGraphics(_text, font);

            // Add the area for the left image and its padding
            preferredSize.Width += PADDING_BETWEEN_LEFT_EDGE_AND_IMAGE + IMAGE_WIDTH + PADDING_BETWEEN_TEXT_AND_IMAGE + 5;

            // Add padding
            if (preferredSize.Height < IMAGE_HEIGHT + 6.0f)
            {
                preferredSize.Height = IMAGE_HEIGHT + 6.0f;
            }

            // Add some more room for after the text
            preferredSize.Width += 15.0f + IMAGE_WIDTH + 4.0f;
            return preferredSize;
        }

        /// <summary>
        /// The images are drawn first and the text next, skipped while the editor is open. The
        /// triangles come last so they sit on top, and drawing them also refreshes their hit bounds
        /// for the mouse handlers.
        /// </summary>
        protected override void DrawCellContents(RectangleF bounds, Graphics graphics)
        {
            if (LeftImage != null)
            {
                DrawLeftImage(graphics);
            }

            if (RightImage != null)
            {
                DrawRightImage(graphics);
            }

            // The text is not drawn while it is being edited
            if (this.Text.Length != 0 && (!_editEngine.Editing))
            {
                DrawText(graphics);
            }

            if (this.WhatsThisText.Length != 0)
            {
                // Only draw the "What's This" triangle if we don't have a parent diagram
                // (because we really don't know, so we'll just assume we should), or
                // if we actually have one and it is set to draw the triangle
                if (ParentDiagram == null || ParentDiagram.ShowWhatsThisTriangles)
                {
                    DrawWhatsThisTriangle(bounds, graphics);
                }
            }
            
            // The notes triangle needs a parent diagram, whereas the What's This triangle is also
            // drawn without one.
            if (this.NotesText.Length != 0 && ParentDiagram != null)
            {
                DrawNotesTriangle(bounds, graphics);
            }
        }

        string _text;
        Image _leftImage;
        Image _rightImage;
        Alignment _textAlignment;
        /// <summary>
        /// Both hit rectangles are written only by the draw methods and read only by the mouse
        /// handlers.
        /// </summary>
        RectangleF _whatsThisTriangleHitBounds;
        RectangleF _notesTriangleHitBounds;
        DiagramEditEngine _editEngine;
        /// <summary>
        /// Press-state flags, set in OnMouseDown and cleared together by ClearMouseDownTrackers.
        /// </summary>
        bool _startReclickTimerOnMouseUp;
        bool _mouseIsDownInWhatsThisTriangle;
        bool _mouseIsDownInNotesTriangle;

        /// <summary>
        /// The text area is the cell bounds with 26 units cut from the left and 31 from the right.
        /// The 31 is 15 plus the 16-unit image width, so the text ends exactly where
        /// RightImageBounds begins. For bounds X=100 and width 200, the text area has X=126 and
        /// width 143.
        /// </summary>
        RectangleF TextBounds
        {
            get
            {
                float paddingFromLeft = PADDING_BETWEEN_LEFT_EDGE_AND_IMAGE + IMAGE_WIDTH + PADDING_BETWEEN_TEXT_AND_IMAGE;
                float paddingFromRight = 31.0f;

                RectangleF retval = RectangleF.Offset(Bounds, paddingFromLeft, 0);
                retval.Width -= (paddingFromLeft + paddingFromRight);
                return retval;
            }
        }

        RectangleF LeftImageBounds
        {
            get
            {
                RectangleF cellBounds = this.Bounds;
                float imageLoc_X = cellBounds.X + PADDING_BETWEEN_LEFT_EDGE_AND_IMAGE;
                // The image is centred vertically: in a cell 22 high it sits 3 units below the
                // top.
                float imageLoc_Y = cellBounds.Y + (cellBounds.Height - IMAGE_HEIGHT) / 2.0f;
                return new RectangleF(imageLoc_X, imageLoc_Y, IMAGE_WIDTH, IMAGE_HEIGHT);
            }
        }

        RectangleF RightImageBounds
        {
            get
            {
                RectangleF cellBounds = this.Bounds;
                // The right image ends 15 units before the right edge of the cell.
                float imageLoc_X = cellBounds.Right - IMAGE_WIDTH - 15.0f;
                float imageLoc_Y = cellBounds.Y + (cellBounds.Height - IMAGE_HEIGHT) / 2.0f;
                return new RectangleF(imageLoc_X, imageLoc_Y, IMAGE_WIDTH, IMAGE_HEIGHT);
            }
        }

        void DrawLeftImage(Graphics graphics)
        {
            // Rectangle.Truncate drops the fractional parts before drawing.
            graphics.DrawImage(this.LeftImage, Rectangle.Truncate(LeftImageBounds));
        }

        void DrawRightImage(Graphics graphics)
        {
            graphics.DrawImage(this.RightImage, Rectangle.Truncate(RightImageBounds));
        }

        void DrawText(Graphics graphics)
        {
            // A fresh StringFormat and Pen are created for each draw and disposed right after the
            // text is drawn.
            StringFormat stringFormat = new StringFormat();
            stringFormat.ApplyAlignment(TextAlignment);
            Pen textPen = new Pen(this.ForeColor);

            TextRenderer.DrawText(graphics, textPen, Font, TextBounds, stringFormat, Text);

            stringFormat.Dispose();
            textPen.Dispose();
        }

        void DrawWhatsThisTriangle(RectangleF bounds, Graphics graphics)
        {
            // The hit box is a 10x10 square in the bottom-right corner. The triangle's vertices
            // are inset 3 to 11 units from that corner, filled blue and outlined white.
            PointF bottomRightCorner = bounds.BottomRightPoint;

            // Create the hit bounds for the "What's This" triangle  
            _whatsThisTriangleHitBounds = new RectangleF(
                                PointF.Offset(bottomRightCorner, -WHATS_THIS_TRIANGLE_HITBOUNDS_WIDTH, -WHATS_THIS_TRIANGLE_HITBOUNDS_HEIGHT),
                                new SizeF(WHATS_THIS_TRIANGLE_HITBOUNDS_WIDTH, WHATS_THIS_TRIANGLE_HITBOUNDS_HEIGHT));

            // Draw the triangle
            PointF bottomRightVertex = new PointF(bottomRightCorner.X - 11, bottomRightCorner.Y - 3);
            PointF peakVertex = new PointF(bottomRightCorner.X - 3, bottomRightCorner.Y - 11);
            PointF topLeftVertex = new PointF(bottomRightCorner.X - 3, bottomRightCorner.Y - 3);

            graphics.FillPolygon(Drawing.Brushes.Blue, new PointF[] { bottomRightVertex, peakVertex, topLeftVertex });
            graphics.DrawPolygon(Drawing.Pens.White, new PointF[] { bottomRightVertex, peakVertex, topLeftVertex });
        }

        void DrawNotesTriangle(RectangleF bounds, Graphics graphics)
        {
            // This triangle mirrors the What's This one at the top-right corner: its 10x10 hit box
            // extends down from the top edge, and it is filled green.
            PointF topRightCorner = new PointF(bounds.Left + bounds.Width, bounds.Top);

            // Create the hit bounds for the "Notes" triangle
            _notesTriangleHitBounds = new RectangleF(
                                PointF.Offset(topRightCorner, -WHATS_THIS_TRIANGLE_HITBOUNDS_WIDTH, 0),
                                new SizeF(WHATS_THIS_TRIANGLE_HITBOUNDS_WIDTH, WHATS_THIS_TRIANGLE_HITBOUNDS_HEIGHT));

            // Draw the triangle
            PointF bottomRightVertex = new PointF(topRightCorner.X - 11, topRightCorner.Y + 3);
            PointF peakVertex = new PointF(topRightCorner.X - 3, topRightCorner.Y + 11);
            PointF topLeftVertex = new PointF(topRightCorner.X - 3, topRightCorner.Y + 3);

            graphics.FillPolygon(Drawing.Brushes.Green, new PointF[] { bottomRightVertex, peakVertex, topLeftVertex });
            graphics.DrawPolygon(Drawing.Pens.White, new PointF[] { bottomRightVertex, peakVertex, topLeftVertex });
        }

        void TextOrFontChanged()
        {
            // Without a parent grid block there is no cached size or redraw to update; the new
            // values stay stored and take effect once the cell is attached.
            if (ParentDiagramGridBlock == null)
            {
                return;
            }

            MarkCachedSizeInvalid();
            MarkCellDirty();
        }

        void ClearMouseDownTrackers()
        {
            _mouseIsDownInWhatsThisTriangle = false;
            _mouseIsDownInNotesTriangle = false;
            _startReclickTimerOnMouseUp = false;
        }

        #endregion

        #region IEditorHost Members

        UserControl IEditorHost.HostControl
        {
            get
            {
                // The host control is the parent diagram, which is null until the cell belongs to
                // one.
                return ParentDiagram;
            }
        }

        object IEditorHost.Alignment
        {
            get
            {
                return this.TextAlignment;
            }
        }

        RectangleF IEditorHost.InPlaceEditingControlBounds
        {
            get
            {
                // Need to adjust the location by 1 unit, otherwise the text will be clipped off 
                // (positioned just above)
                return RectangleF.Offset(TextBounds, 1, 1); 
            }
        }

        bool IEditorHost.DynamicallyChangeEditingControlBounds
        {
            // Because the bounds never change while editing, the maximum bounds equal the normal
            // bounds and the minimum bounds are empty.
            get
            {
                return false;
            }
        }

        RectangleF IEditorHost.InPlaceEditingControlMaximumBounds
        {
            get
            {
                return ((IEditorHost)this).InPlaceEditingControlBounds;
            }
        }

        RectangleF IEditorHost.InPlaceEditingControlMinimumBounds
        {
            get
            {
                return RectangleF.Empty;
            }
        }

        /// <summary>
        /// Nothing needs handling here, because DynamicallyChangeEditingControlBounds is false.
        /// </summary>
        void IEditorHost.ProcessInPlaceEditingControlBoundsChanged()
        {
        }

        object IEditorHost.CurrentValue
        {
            get
            {
                return this.Text;
            }
            set
            {
                // Non-string values become null, which the Text setter stores as empty text.
                this.Text = value as string;                 
            }
        }

        #endregion

        #region IDiagramEditableItem members

        void IDiagramEditableItem.MarkDirty()
        {
            this.MarkCellDirty();
        }

        bool IDiagramEditableItem.IsEditing
        {
            get
            {
                // The engine is created in the constructor, so in practice this reports the
                // engine's Editing state.
                if (_editEngine != null)
                {
                    return this._editEngine.Editing;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion
    }

    #region Generic Methods

    #endregion
}

#endregion
