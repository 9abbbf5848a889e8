/*
 * Draws a horizontal slider inside a grid cell for a double value held between Minimum and
 * Maximum, optionally showing the value as text in a strip above the bar. Dragging the knob or
 * clicking the track moves the value through SetValue, which clamps it, snaps it to IncrementBy
 * and updates Text when syncing is on. In the other direction, the Text setter parses typed text
 * back into Value. When a drag or track click ends, ValidateSliderMove routes the new value
 * through the parent grid's after-edit processing, which can cancel or replace it. Text editing is
 * delegated to a GridViewEditEngine, for which this cell serves as the editor host.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.InPlaceEditing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    /// <summary>
    /// Represents a GridView cell that has a slider.
    /// </summary>
    public class GridViewSliderCell : GridViewCell, IGridViewEditableItem, IEditorHost
    {
        #region Constructors
        /// <summary>
        /// Instantiates a new GridViewSliderCell object.
        /// </summary>
        public GridViewSliderCell()
        {
            _minValue = 0.0;
            _maxValue = 100.0;
            _incrementBy = 1.0;
            // Assigning base.Text skips the parsing setter; "0" matches the initial Value of 0.
            base.Text = "0";
            _showText = true;
            _keepSliderAndTextInSync = true;
            _knobShape = KnobShape.Default;
            _knobColor = new Melmedex.Utilities.Color(128, 93, 93, 255);
            _sliderBackgroundColor = new Melmedex.Utilities.Color(229, 229, 229, 255);
            // With SLIDERBAR_MIN_WIDTH at 80 the padding values come to 8, 8, 4 and 6; the left
            // and right padding inset the slider track from the ends of the bar.
            Padding = new Padding(SLIDERBAR_MIN_WIDTH / 10, SLIDERBAR_MIN_WIDTH / 10, SLIDERBAR_MIN_WIDTH / 20, SLIDERBAR_MIN_WIDTH / 20 + 2);
            _editEngine = new GridViewEditEngine(this, EditEngine.EditorType.Text);
            _textAlignment = Alignment.MiddleCenter;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the text of the cell.
        /// </summary>
        public override string Text
        {
            // this is in base for short-hand only
            set
            {
                // Null becomes an empty string, which fails to parse when syncing is on and so
                // leaves Text unchanged.
                if (value == null)
                {
                    value = string.Empty;
                }

                // With syncing on, the text must parse to a number within Minimum to Maximum, or
                // the setter returns and Text keeps its old value. Exact matches of the string
                // forms of Minimum or Maximum map straight to those bounds. Example: with range 0
                // to 100, "150" and "abc" are ignored, while "42.5" sets Value to 42.5 and then
                // stores the text.
                if (value != Text)
                {
                    if (KeepSliderAndTextInSync)
                    {
                        double valueFromText = 0.0;
                        try
                        {
                            if (value == Minimum.ToString())
                            {
                                valueFromText = Minimum;
                            }
                            else if (value == Maximum.ToString())
                            {
                                valueFromText = Maximum;
                            }
                            else
                            {
                                valueFromText = Double.Parse(value);
                            }
                        }
                        catch (FormatException)
                        {
                            return;
                        }

                        if (valueFromText < Minimum || valueFromText > Maximum)
                        {
                            return;
                        }
                        if (valueFromText != Value)
                        {
                            // The flags skip snapping to IncrementBy, skip writing Text back (this
                            // setter stores it below) and raise no ValueChanged.
                            SetValue(valueFromText, false, false, false);
                        }
                    }
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        public double Value
        {
            get
            {
                return _curValue;
            }
            set
            {
                // Clamps to the range but does not snap to IncrementBy; it writes Text when
                // syncing is on and raises ValueChanged.
                SetValue(value, false, true, true);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        public double Minimum
        {
            get
            {
                return _minValue;
            }
            set
            {
                if (value != Minimum)
                {
                    _minValue = value;
                    // Raising Minimum to or past Maximum pushes Maximum to Minimum + 1 and then
                    // lifts Value. Example: with range 0 to 100 and Value 0, setting Minimum to
                    // 150 makes Maximum 151 and Value 150.
                    if (Maximum <= Minimum)
                    {
                        Maximum = Minimum + 1;
                    }
                    if (Value < Minimum)
                    {
                        Value = Minimum;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        public double Maximum
        {
            get
            {
                return _maxValue;
            }
            set
            {
                if (value != Maximum)
                {
                    _maxValue = value;
                    // Mirrors Minimum: setting Maximum to -5 with Minimum 0 gives Minimum -6 and
                    // Value -5. The two setters keep Maximum above Minimum, so the range that
                    // SliderKnobBounds divides by stays positive.
                    if (Minimum >= Maximum)
                    {
                        Minimum = Maximum - 1;
                    }
                    if (Value > Maximum)
                    {
                        Value = Maximum;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the increment value that gets added or removed from the current slider value when the user is changing it.
        /// </summary>
        public double IncrementBy
        {
            get
            {
                return _incrementBy;
            }

            set
            {
                if (value != IncrementBy)
                {
                    _incrementBy = value;
                    Value = Value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the knob type of the slider.
        /// </summary>
        public KnobShape KnobType
        {
            get
            {
                return _knobShape;
            }
            set
            {
                if (value != KnobType)
                {
                    _knobShape = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the knob color of the slider.
        /// </summary>
        public Melmedex.Utilities.Color KnobColor
        {
            get
            {
                return _knobColor;
            }

            set
            {
                if (value != KnobColor)
                {
                    _knobColor = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the slider bar.
        /// </summary>
        public Melmedex.Utilities.Color SliderBackgroundColor
        {
            get
            {
                return _sliderBackgroundColor;
            }
            set
            {
                if (value != SliderBackgroundColor)
                {
                    _sliderBackgroundColor = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Indicates if the cell must also show the current value in text form in addition to the slider representation.
        /// </summary>
        public bool ShowText
        {
            get
            {
                return _showText;
            }
            set
            {
                if (value != ShowText)
                {
                    _showText = value;
                    // The preferred size depends on ShowText, so the cached size is dropped as
                    // well as the cell being repainted.
                    MarkCachedSizeInvalid();
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the text within the line edit, in the rare event that the user wants to override the default alignment.  The default alignment is dictated by the underlying data type.
        /// </summary>
        public virtual Alignment TextAlignment
        {
            get
            {
                return _textAlignment;
            }
            set
            {
                if (value != TextAlignment)
                {
                    _textAlignment = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to be edited.
        /// </summary>
        public string EditText
        {
            get
            {
                // A null _editText means no separate edit text is in use, so the cell's Text is
                // returned.
                if (_editText == null)
                {
                    return Text;
                }

                return _editText;
            }

            set
            {
                if (value != _editText)
                {
                    _editText = value;
                }
            }
        }

        /// <summary>
        /// Indicates if the Text and Value properties are to be kept in sync or not.
        /// </summary>
        public bool KeepSliderAndTextInSync
        {
            get
            {
                return _keepSliderAndTextInSync;
            }
            set
            {
                // Only affects later changes; turning it on does not bring Text and Value back in
                // line.
                _keepSliderAndTextInSync = value;
            }
        }
        #endregion Properties

        #region Overrides

        #region Bounds
        /// <summary>
        /// Indicates whether this cell is selectable.
        /// </summary>
        protected internal override bool IsSelectable
        {
            get
            {
                // Always selectable, so grid navigation can stop on a slider cell.
                return true;
            }
        }
        #endregion Bounds

        #region Editing
        /// <summary>
        /// Starts editing the text of the cell.
        /// </summary>
        public void BeginEdit()
        {
            // Editing starts from EditText, which is Text unless separate edit text has been set.
            _editEngine.BeginEdit(EditText, false, EditEngine.BeginEditReason.Unknown);
        }

        /// <summary>
        /// Ends editing the text of the cell.
        /// </summary>
        public override void EndEdit()
        {
            _editEngine.EndEdit();
        }

        /// <summary>
        /// Ends editing the text of the cell, optionally cancelling the edit.
        /// </summary>
        public override void EndEdit(bool cancelled)
        {
            _editEngine.EndEdit(cancelled);
        }
        #endregion Editing

        #region Sizing
        /// <summary>
        /// This function will return the size that the cell needs in order to display its contents.
        /// </summary>
        public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {
            // Example: a font 13 high with ShowText on gives 80 by 39; forceUnwrappedText has no
            // effect.
            return new SizeF(SLIDERBAR_MIN_WIDTH, SLIDERBAR_HEIGHT + ((ShowText) ? (Font.Height + 2) : 0));
        }
        #endregion Sizing

        #region Input
        /// <summary>
        /// This function will be called when the left mouse button is pressed during self-input.
        /// </summary>
        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            // The base handler runs first, and its result is returned as is except after a track
            // click, which reports true.
            bool retVal = base.OnMouseDown(args);
            if (!ReadOnly && args.Button == MouseButton.Left)
            {
                // A press on the knob only starts a drag and records the starting value; the value
                // changes in OnMouseMove and is validated on mouse up. A press elsewhere on the
                // track with no modifier keys jumps the knob there and validates at once. Knob
                // hits are tested first because the knob lies inside the track's hit area, apart
                // from the half knob that can reach past either end.
                if (SliderKnobBounds.Contains(args.Location))
                {
                    _leftMouseButtonDownOnSliderKnob = true;
                    _valueAtStartOfSliding = Value;
                    return retVal;
                }
                else if (args.Button == MouseButton.Left && args.MouseEventArgs.Modifiers == Keys.None)
                {
                    if (SliderTrackHitBounds.Contains(args.Location))
                    {
                        if (!Selected)
                        {
                            Select();
                        }
                        _valueAtStartOfSliding = Value;
                        MoveSliderKnobToLocation(args.Location);
                        ValidateSliderMove();
                        retVal = true;
                        return retVal;
                    }
                }
            }

            if (args.Button == MouseButton.Left)
            {
                // A click on the text of a cell that is already selected and focused arms the
                // re-click edit timer, which OnMouseUp starts only if the button is released over
                // the text without Ctrl.
                if (TextBounds.Contains(args.Location) && Selected && Focused)
                {
                    _startReclickTimerOnMouseUp = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// This function will be called when the mouse is moved during self-input.
        /// </summary>
        protected override bool OnMouseMove(WorldMouseEventArgs args)
        {
            bool retVal = base.OnMouseMove(args);
            // The knob follows the mouse only while a knob drag is active; each move snaps the
            // value and raises ValueChanged.
            if (_leftMouseButtonDownOnSliderKnob)
            {
                MoveSliderKnobToLocation(args.Location);
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// This function will be called when the mouse button is let up during self-input.
        /// </summary>
        protected override bool OnMouseUp(WorldMouseEventArgs args)
        {
            // let base process mouse up before we process the mouse up
            // let the base mouse up stop the timer and control the single/double click stuff
            bool retVal = base.OnMouseUp(args);
            // Releasing after a knob drag validates the final value.
            if (args.Button == MouseButton.Left && _leftMouseButtonDownOnSliderKnob)
            {
                ValidateSliderMove();
                retVal = true;
            }
            else if (args.Button == MouseButton.Left)
            {
                if ((args.MouseEventArgs.Modifiers & Keys.Control) == 0)
                {
                    if (_startReclickTimerOnMouseUp)
                    {
                        if (TextBounds.Contains(args.Location))
                        {
                            _editEngine.StartReClickEditTimer();
                            retVal = true;
                        }
                    }
                }
            }
            // Any mouse-up ends a drag and disarms the re-click, even when the release happens
            // elsewhere.
            _startReclickTimerOnMouseUp = false;
            ClearMouseDownTrackers();

            return retVal;
        }

        /// <summary>
        /// This function will be called when the mouse is double-clicked during self-input.
        /// </summary>
        protected override bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            // Disarms and stops the re-click edit timer before the base handler runs.
            _startReclickTimerOnMouseUp = false;
            _editEngine.StopReClickEditTimer();
            return base.OnMouseDoubleClick(args);
        }

        /// <summary>
        /// This function will be called when a key is pressed during self-input.
        /// </summary>
        /// <param name="args">A KeyEventArgs object that describes the parameters of the keyboard event.</param>
        /// <returns>True if the event was handled.</returns>
        protected override bool OnKeyDown(KeyEventArgs args)
        {
            // The base result is ignored; only a key that the edit engine counts as an edit key is
            // reported as handled, and editing then starts from Text.
            base.OnKeyDown(args);

            if (_editEngine.IsEditKey(args.KeyCode))
            {
                _editEngine.BeginEdit(Text, false, EditEngine.BeginEditReason.Keyboard);
                return true;
            }

            return false;
        }

        /// <summary>
        /// This function will be called when a key is pressed during self-input.  It is like an OnKeyDown event except the Keys parameter is a printable character rather than a virtual key.
        /// </summary>
        /// <param name="args">A KeyPressEventArgs object that describes the parameters of the keyboard event.</param>
        /// <returns>True if the event was handled.</returns>
        protected override bool OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);

            // Editing starts with the typed character as the whole text, replacing the current
            // value.
            if (_editEngine.IsEditCharacter(args.Character))
            {
                _editEngine.BeginEdit(args.Character.ToString(), false, EditEngine.BeginEditReason.Keyboard);
                return true;
            }

            return false;
        }
        #endregion Input

        #region Miscellaneous
        /// <summary>
        /// This function will be called when the ReadOnly property of the cell has changed.
        /// </summary>
        protected override void OnReadOnlyChanged(EventArgs args)
        {
            base.OnReadOnlyChanged(args);
            // The edit engine accepts edits only while the cell is not read-only.
            _editEngine.Editable = !ReadOnly;
        }
        #endregion Miscellaneous

        #region Painting
        /// <summary>
        /// This function will be called immediately prior to painting the cell's self-view.
        /// </summary>
        protected override void OnPaint(Graphics graphics)
        {
            // Layers are painted back to front: bar, track, knob, then text. The text is skipped
            // while the edit engine is editing.
            base.OnPaint(graphics);
            DrawSliderBarBackground(graphics);
            DrawSliderTrack(graphics);
            DrawSliderKnob(graphics);
            if (ShowText && !_editEngine.Editing)
            {
                DrawText(Text, graphics);
            }
        }
        #endregion Painting

        #endregion Overrides

        #region Events
        /// <summary>
        /// Fires when the value of the slider cell changes.
        /// </summary>
        public event GridViewSliderCellValueChangedEventDelegate ValueChanged;
        #endregion Events

        #region Raising Events
        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged(GridViewSliderCellValueChangedEventArgs args)
        {
            // With no handlers attached ValueChanged is null, so it is checked before the call.
            if (ValueChanged != null)
            {
                ValueChanged(this, args);
            }
        }
        #endregion Raising Events

        #region Enums
        /// <summary>
        /// Specifies the enumeration of knob shapes.
        /// </summary>
        public enum KnobShape
        {
            /// <summary>
            /// Standard knob
            /// </summary>
            Default,
            /// <summary>
            /// Rectangular slider knob
            /// </summary>
            Rectangle,
            /// <summary>
            /// Elliptical slider knob
            /// </summary>
            Ellipse
        }
        #endregion Enums

        #region Implementation
        #region Properties
        private RectangleF SliderBarBounds
        {
            get
            {
                // With text hidden the bar fills the whole cell; with text shown it is the bottom
                // SLIDERBAR_HEIGHT (24) pixels, leaving the space above it for TextBounds.
                RectangleF bounds = Bounds;
                if (ShowText)
                {
                    bounds = new RectangleF(bounds.X, bounds.Bottom - SLIDERBAR_HEIGHT, bounds.Width, SLIDERBAR_HEIGHT);
                }
                return bounds;
            }
        }

        private StraightLineF SliderTrack
        {
            get
            {
                // The track is a horizontal line through the bar's vertical middle, inset by the
                // left and right padding.
                RectangleF sliderBounds = SliderBarBounds;
                float middleOfSliderHeight = sliderBounds.Top + sliderBounds.Height / 2;
                float leftX = sliderBounds.X + Padding.Left;
                float rightX = sliderBounds.Right - Padding.Right;

                return new StraightLineF(new PointF(leftX, middleOfSliderHeight), new PointF(rightX, middleOfSliderHeight));
            }
        }

        private RectangleF SliderTrackHitBounds
        {
            get
            {
                // Spans the full track length but only the knob's vertical band, so clicks above
                // or below that band miss the track.
                StraightLineF slider = SliderTrack;
                RectangleF knobRect = SliderKnobBounds;
                return new RectangleF(slider.StartPoint.X, knobRect.Y, slider.EndPoint.X - slider.StartPoint.X, knobRect.Height);
            }
        }

        private RectangleF SliderKnobBounds
        {
            get
            {
                StraightLineF sliderTrack = SliderTrack;
                // The knob is centred on the point of the track at the value's fraction of the
                // range. Example: with a track from x 8 to 72 and Value 25 in 0 to 100, the left
                // edge is 8 + 64 * 0.25 - 4 = 20, so the knob spans 20 to 28. The integer halves
                // of the knob size are 4 and 5, so the knob top is 5 above the track.
                float currentKnobLeft = sliderTrack.StartPoint.X + (sliderTrack.EndPoint.X - sliderTrack.StartPoint.X) * (float)((_curValue - _minValue) / (_maxValue - _minValue)) - (SLIDERKNOB_WIDTH / 2);
                float currentKnobTop = sliderTrack.StartPoint.Y - (SLIDERKNOB_HEIGHT / 2);
                return new RectangleF(currentKnobLeft, currentKnobTop, SLIDERKNOB_WIDTH, SLIDERKNOB_HEIGHT);
            }
        }

        private RectangleF TextBounds
        {
            get
            {
                // Without a font there is no text area, and hit tests against the text miss.
                if (Font == null)
                {
                    return RectangleF.Empty;
                }

                RectangleF bounds = SliderBarBounds;
                float textHeight = SLIDER_TEXT_HEIGHT;
                // The text rectangle is SLIDER_TEXT_HEIGHT (16) high, sits
                // BUFFER_BETWEEN_TEXT_AND_SLIDERBAR (2) above the bar, and is inset by the left
                // and right padding.
                return new RectangleF(bounds.Left + Padding.Left, bounds.Top - textHeight - BUFFER_BETWEEN_TEXT_AND_SLIDERBAR, bounds.Width - (Padding.Left + Padding.Right), textHeight);
            }
        }
        #endregion Properties

        #region Painting
        private void DrawSliderBarBackground(Graphics graphics)
        {
            SolidBrush backgroundBrush = new SolidBrush(SliderBackgroundColor);
            RectangleF fillRectBounds = SliderBarBounds;
            graphics.FillRectangle(backgroundBrush, fillRectBounds);
            backgroundBrush.Dispose();

            // The border is drawn only when text is shown, outlining the bar apart from the text
            // area.
            if (ShowText)
            {
                Pen borderPen = new Pen(BorderColor);
                graphics.DrawRectangle(borderPen, fillRectBounds);
                borderPen.Dispose();
            }
        }

        private void DrawSliderTrack(Graphics graphics)
        {
            StraightLineF track = SliderTrack;
            Pen highlightPen = new Pen(Melmedex.Utilities.Palette.LightGray);
            // Light gray lines one pixel above and below the track frame an antialiased gray line
            // along it. Antialiasing is switched back off afterwards, so later drawing on the same
            // Graphics is not antialiased.
            graphics.DrawLine(highlightPen, PointF.Offset(track.StartPoint, 0.0f, -1.0f), PointF.Offset(track.EndPoint, 0.0f, -1.0f));
            graphics.DrawLine(highlightPen, PointF.Offset(track.StartPoint, 0.0f, 1.0f), PointF.Offset(track.EndPoint, 0.0f, 1.0f));
            highlightPen.Dispose();

            // draw antialiased line
            graphics.Antialiasing = true;
            Pen linePen = new Pen(Melmedex.Utilities.Palette.Gray);
            graphics.DrawLine(linePen, track.StartPoint, track.EndPoint);
            linePen.Dispose();
            graphics.Antialiasing = false;
        }

        private void DrawSliderKnob(Graphics graphics)
        {
            RectangleF knobRect = SliderKnobBounds;
            GraphicsPath knobShape;
            switch (KnobType)
            {
                // Any KnobType value not listed falls through to the default shape.
                default:
                case KnobShape.Default:
                    knobShape = CreateClovisShapedKnob();
                    break;
                case KnobShape.Rectangle:
                    knobShape = CreateRectangleShapedKnob();
                    break;
                case KnobShape.Ellipse:
                    knobShape = CreateOvalShapedKnob();
                    break;
            }

            // path makes edges jagged, so we turn antialiasing on, which gives much smoother shapes.
            graphics.Antialiasing = true;

            // gradient colors
            HSLColor colorHSL = HSLColor.FromRGBColor(_knobColor);
            // The gradient runs from a lighter version of the knob colour at its top left
            // (luminance times 1.8) to a darker one at its bottom right (luminance times 0.2),
            // keeping hue and saturation.
            HSLColor highLightColor = new HSLColor(colorHSL.Hue, colorHSL.Saturation, colorHSL.Luminance * 1.8);
            HSLColor lowLightColor = new HSLColor(colorHSL.Hue, colorHSL.Saturation, colorHSL.Luminance * 0.2);

            // do the drawing
            Brush sliderFillBrush = new LinearGradientBrush(knobRect.Location, knobRect.BottomRightPoint, highLightColor.ToRGBColor(), lowLightColor.ToRGBColor());
            graphics.FillPath(sliderFillBrush, knobShape);
            sliderFillBrush.Dispose();

            graphics.Antialiasing = false;
            // The path is disposed after filling; each paint builds a new one.
            knobShape.Dispose();
        }

        private void DrawText(string text, Graphics graphics)
        {
            RectangleF textBounds = TextBounds;
            // A rectangle with no width or height, such as the empty one TextBounds returns
            // without a font, draws nothing.
            if (textBounds.Width <= 0.0f || textBounds.Height <= 0.0f)
            {
                return;
            }
            StringFormat stringFormat = new StringFormat();
            stringFormat.ApplyAlignment(TextAlignment);

            Pen textPen = new Pen(ForeColor);
            graphics.GetStringWithEllipsis(text, Font, textBounds.Width);
            graphics.DrawText(textPen, Font, TextBounds, stringFormat, text);

            stringFormat.Dispose();
            textPen.Dispose();
        }
        #endregion Painting

        private void ClearMouseDownTrackers()
        {
            // Ends any knob drag and disarms the re-click timer request.
            _leftMouseButtonDownOnSliderKnob = false;
            _startReclickTimerOnMouseUp = false;
        }

        private void MoveSliderKnobToLocation(PointF ptToMoveKnobTo)
        {
            StraightLineF sliderTrack = SliderTrack;
            // The X position is clamped to the track ends, then converted linearly to a value and
            // set with snapping, a text update and ValueChanged. Example: a track from 8 to 72 and
            // X at 40 give 0.5, which is 50 in a range of 0 to 100.
            if (ptToMoveKnobTo.X > sliderTrack.EndPoint.X)
            {
                ptToMoveKnobTo.X = sliderTrack.EndPoint.X;
            }
            if (ptToMoveKnobTo.X < sliderTrack.StartPoint.X)
            {
                ptToMoveKnobTo.X = sliderTrack.StartPoint.X;
            }

            double sliderPercent = (ptToMoveKnobTo.X - sliderTrack.StartPoint.X) / (sliderTrack.EndPoint.X - sliderTrack.StartPoint.X);
            double newValue = sliderPercent * (Maximum - Minimum) + Minimum;

            SetValue(newValue, true, true, true);
        }

        private void SetValue(double value, bool normalizeValue, bool updateTextIfSyncIsTrue, bool fireValueChangedEvent)
        {
            // Returns early when nothing changes. Otherwise the value is clamped, optionally
            // snapped and compared again, so input that clamps or snaps to the current value
            // causes no repaint or event. Example: with Value and Maximum both 100, an input of
            // 130 clamps to 100 and stops here.
            if (value == Value)
            {
                return;
            }

            if (value > Maximum)
            {
                value = Maximum;
            }
            if (value < Minimum)
            {
                value = Minimum;
            }
            if (normalizeValue)
            {
                NormalizeValue(ref value);
            }

            if (value == Value)
            {
                return;
            }

            // _curValue is set before Text, so the Text setter compares its parsed number against
            // the new Value.
            _curValue = value;
            if (updateTextIfSyncIsTrue && KeepSliderAndTextInSync)
            {
                Text = _curValue.ToString();
            }
            MarkCellDirty(false);
            if (fireValueChangedEvent)
            {
                // The event carries the value cast to float.
                OnValueChanged(new GridViewSliderCellValueChangedEventArgs((float)Value));
            }
        }

        private void NormalizeValue(ref double value)
        {
            // Snaps to the nearest multiple of IncrementBy counted from Minimum. Math.Round rounds
            // halves to even by default: with Minimum 0 and step 5, 47.3 gives 9.46 and so 45,
            // while 12.5 gives 2.5, which rounds to 2 and so 10.
            double incrementsFromMinimum = (value - Minimum) / _incrementBy;
            value = Minimum + (IncrementBy * Math.Round(incrementsFromMinimum));
            // Rounding up can pass Maximum when the range is not a whole number of steps: with
            // Minimum 0, Maximum 98 and step 5, 98 gives 19.6, which rounds to 20 and 100, and is
            // then capped to 98.
            if (value > Maximum)
            {
                value = Maximum;
            }
        }

        /// <summary>
        /// Default knob: a nine-point polygon inside the knob rectangle with stepped cuts at both
        /// top corners, straight sides down to 4 pixels above the bottom, and a point at the bottom
        /// middle.
        /// </summary>
        private GraphicsPath CreateClovisShapedKnob()
        {
            RectangleF knobRect = SliderKnobBounds;
            PointF topLeft = new PointF(knobRect.Location.X + 2.0f, knobRect.Y);
            PointF topLeft2 = new PointF(knobRect.Location.X + 1.0f, knobRect.Y + 1.0f);
            PointF topLeft3 = new PointF(knobRect.Location.X, knobRect.Y + 2.0f);
            PointF bottomLeft = new PointF(knobRect.X, knobRect.Bottom - 4.0f);
            PointF bottomMiddle = new PointF(knobRect.Left + knobRect.Width / 2.0f, knobRect.Bottom);
            PointF bottomRight = new PointF(knobRect.Right, bottomLeft.Y);
            PointF topRight3 = new PointF(knobRect.Right, topLeft3.Y);
            PointF topRight2 = new PointF(knobRect.Right - 1.0f, topLeft2.Y);
            PointF topRight = new PointF(knobRect.Right - 2.0f, topLeft.Y);

            GraphicsPath retVal = new GraphicsPath();
            retVal.AddPolygon(new PointF[] { topLeft, topLeft2, topLeft3, bottomLeft, bottomMiddle, bottomRight, topRight3, topRight2, topRight });

            return retVal;
        }

        private GraphicsPath CreateRectangleShapedKnob()
        {
            RectangleF knobRect = SliderKnobBounds;
            GraphicsPath retVal = new GraphicsPath();
            retVal.AddRectangle(knobRect);
            return retVal;
        }

        private GraphicsPath CreateOvalShapedKnob()
        {
            RectangleF knobRect = SliderKnobBounds;
            GraphicsPath retVal = new GraphicsPath();
            retVal.AddEllipse(knobRect);
            return retVal;
        }

        /// <summary>
        /// Runs after a knob drag or track click. The cell is first set back to the value at the
        /// start of sliding, so ProcessAfterCellEdit sees the old value in the cell and the new one
        /// in the event args.
        /// </summary>
        private void ValidateSliderMove()
        {
            if (ParentGridView == null)
            {
                // Without a parent grid the value set during the slide stays as it is.
                return;
            }

            double newValue = Value;
            SetValue(_valueAtStartOfSliding, true, true, false);
            GridViewCellEditEventArgs args = new GridViewAfterCellEditEventArgs(this, newValue, EditEngine.EndEditReason.Unknown);
            ParentGridView.ProcessAfterCellEdit(args);

            // On cancel the start value is restored again, and ValueChanged is raised when the
            // restored value differs from the slid one, because the moves during the slide had
            // raised it for the slid values.
            if (args.CancelEdit)
            {
                SetValue(_valueAtStartOfSliding, true, true, false);
                if (newValue != Value)
                {
                    OnValueChanged(new GridViewSliderCellValueChangedEventArgs((float)Value));
                }
            }
            else
            {
                // Otherwise a double placed in args.Value is applied as given, without snapping;
                // any other value keeps the slid value, snapped again. Neither branch raises
                // ValueChanged.
                if (args.Value is double)
                {
                    SetValue((double)args.Value, false, true, false);
                }
                else
                {
                    SetValue(newValue, true, true, false);
                }
            }
        }
        #endregion Implementation

        #region IEditorHost Members

        UserControl IEditorHost.HostControl
        {
            get { return ParentGridView; }
        }

        #endregion

        #region IGridViewEditableItem Members

        /// <summary>
        /// Gets the parent <c>GridView</c>
        /// </summary>
        GridView IGridViewEditableItem.ParentGridView
        {
            get { return ParentGridView; }
        }

        #endregion

        #region IEditorHost Members

        object IEditorHost.CurrentValue
        {
            get
            {
                return EditText;
            }
            set
            {
                // A non-string value becomes null, which the Text setter turns into an empty
                // string. EditText is updated only when separate edit text is already in use.
                string stringValue = value as string;

                if (_editText != null)
                {
                    EditText = stringValue;
                }
                Text = stringValue;
            }
        }

        object IEditorHost.Alignment
        {
            get { return TextAlignment; }
        }

        RectangleF IEditorHost.InPlaceEditingControlBounds
        {
            // The editor sits over the text area, shifted one pixel to the right.
            get { return RectangleF.Offset(TextBounds, 1.0f, 0.0f); }
        }

        /// <summary>
        /// This returns false and the maximum bounds equal the normal bounds, so the editor keeps
        /// the size of the text area.
        /// </summary>
        bool IEditorHost.DynamicallyChangeEditingControlBounds
        {
            get { return false; }
        }

        RectangleF IEditorHost.InPlaceEditingControlMaximumBounds
        {
            get { return ((IEditorHost)this).InPlaceEditingControlBounds; }
        }

        RectangleF IEditorHost.InPlaceEditingControlMinimumBounds
        {
            get { return RectangleF.Empty; }
        }

        void IEditorHost.ProcessInPlaceEditingControlBoundsChanged()
        {
        }
        #endregion

        #region Members
        private double _minValue;
        private double _maxValue;
        private double _curValue;
        private double _incrementBy;
        private const int SLIDERBAR_MIN_WIDTH = 80;
        private const int SLIDERBAR_HEIGHT = 24;
        private const int SLIDERKNOB_WIDTH = 8;
        private const int SLIDERKNOB_HEIGHT = 11;
        private KnobShape _knobShape;
        private Melmedex.Utilities.Color _knobColor;
        private Melmedex.Utilities.Color _sliderBackgroundColor;
        private bool _showText;
        private bool _leftMouseButtonDownOnSliderKnob;
        /// <summary>
        /// Value when a knob drag or track click began; ValidateSliderMove restores it on cancel.
        /// </summary>
        private double _valueAtStartOfSliding;
        private bool _startReclickTimerOnMouseUp;
        private const int BUFFER_BETWEEN_TEXT_AND_SLIDERBAR = 2;
        private const int SLIDER_TEXT_HEIGHT = 16;
        private bool _keepSliderAndTextInSync;
        /// <summary>
        /// Created in the constructor; handles text editing, re-click timing and the editable
        /// state.
        /// </summary>
        private GridViewEditEngine _editEngine;
        private Alignment _textAlignment;
        /// <summary>
        /// Null until set, and EditText returns Text while it is null.
        /// </summary>
        private string _editText;
        #endregion Members
    }
}
