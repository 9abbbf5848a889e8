using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.ReUsableWidgets;

// disable csharp compiler warnings about XML documentation comments
#pragma warning disable 1592
// disable csharp compiler warnings about xml documentation comments which have malformed xml in them
#pragma warning disable 1570, 1584, 1591

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// GridViewProgressBarCell displays the the progress in the form of a progressbar.  
    /// </summary>
    public class GridViewProgressBarCell : GridViewCell, BasicButton.IBasicButtonHost
    {
        private int _minValue;
        private int _maxValue;
        private int _currentValue;

        private ButtonDisplayMode _buttonMode;
       
        private BasicButton _button;
        private string _buttonToolTipText;

        private const int PREFERRED_MIN_PROGRESS_BAR_WIDTH = 30;
        private const int PREFERRED_MIN_PROGRESS_BAR_HEIGHT = 10;

        /// <summary>
        /// Display mode to be set for the button.
        /// </summary>
        public enum ButtonDisplayMode
        {
            /// <summary>
            /// Button not displayed or used
            /// </summary>
            None,

            /// <summary>
            /// Display the button when the mouse is over it
            /// </summary>
            ShowButton,
            
            /// <summary>
            /// Leave white space for the button.
            /// </summary>
            LeaveWhiteSpaceForButton,

            OnMouseOver = ShowButton,
            AlwaysHide = None
        }
        #region Public events

        /// <summary>
        /// A new event which fires when the button inside progressbar cell is clicked
        /// </summary>
        public event EventDelegate ButtonClicked;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public GridViewProgressBarCell()
        {
            _minValue = 0;
            _maxValue = 100;
            _currentValue = 0;

            _button = new BasicButton(this);
            _button.ForceIntegerDrawingForImage = true;

            _buttonToolTipText = string.Empty;

            Padding = new Padding(2, 2, 2, 2);
        }
        #endregion
        #region Public properties

        /// <summary>
        /// The text of the button which may be displayed in the progress bar cell.
        /// </summary>
        public string ButtonText
        {
            get
            {
                return _button.Text;
            }
            set
            {
                _button.Text = value;
            }
        }

        /// <summary>
        /// The tool tip to be set for button. 
        /// </summary>
        public string ButtonToolTipText
        {
            get
            {
                return _buttonToolTipText;
            }
            set
            {
                // Null is stored as an empty string so the tooltip lookup never returns null.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != ButtonToolTipText)
                {
                    _buttonToolTipText = value;
                }
            }
        }

        /// <summary>
        /// The image to be displayed as button
        /// </summary>
        public Image ButtonImage
        {
            get
            {
                return _button.Image;
            }
            set
            {
                _button.Image = value;
            }
        }

        /// <summary>
        /// Determines when and how button is be displayed.
        /// </summary>
        public ButtonDisplayMode ButtonMode
        {
            get
            {
                return _buttonMode;
            }
            set
            {
                if (value != ButtonMode)
                {
                    _buttonMode = value;
                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Gets or set the Enabled state of Button inside the cell.
        /// </summary>
        public bool ButtonEnabled
        {
            get
            {
                return _button.Enabled;
            }
            set
            {
                _button.Enabled = value;
            }
        }

        /// <summary>
        /// Lower bound of the range of values to be displayed by the progress bar.
        /// </summary>
        public int Minimum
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
                    
                    // Reset maximum, if minimum value is higher than maximum.
                    if (Minimum >= Maximum)
                    {
                        Maximum = Minimum + 1;
                    }

                    // Value is clamped after the range is repaired so it never lies outside
                    // [Minimum, Maximum].
                    if (Value < Minimum)
                    {
                        Value = Minimum;
                    }

                    MarkCellDirty();
                }
            }
        }

        /// <summary>
        /// Upper bound of the range of values to be displayed by progress bar.
        /// </summary>
        public int Maximum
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
                    
                    // Reset minimum, if maximum value is lower than minimum.
                    if (Maximum <= Minimum)
                    {
                        Minimum = Maximum - 1;
                    }

                    if (Value > Maximum)
                    {
                        Value = Maximum;
                    }

                    MarkCellDirty();
                }
            }
        }
       
        /// <summary>
        /// The value of the progress bar.
        /// </summary>
        public int Value
        {
            get
            {
                return _currentValue;
            }
            set
            {
                if (value != Value)
                {
                    // Out-of-range values are clamped rather than rejected; the comparison above
                    // runs before clamping, so a value that clamps to the current Value still
                    // marks the cell dirty.
                    if (value < Minimum)
                    {
                        value = Minimum;
                    }

                    if (value > Maximum)
                    {
                        value = Maximum;
                    }

                    _currentValue = value;
                    MarkCellDirty();
                }
            }
        }
        #endregion

        #region Properties of GridViewCell
       
        /// <summary>
        /// Returns false. We can not allow progress bar cell to be selected by default.
        /// </summary>
        protected internal override bool IsSelectable
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Methods of GridViewCell
        
        /// <summary>
        /// Internal method to determine tool tip text for a point.
        /// </summary>
        /// <param name="pt">point for which tool tip is req.</param>
        /// <returns></returns>
        protected internal override string GetToolTipTextForPoint(PointF pt)
        {
            // The button is tested first because its bounds lie to the right of the progress bar
            // area; the bar itself shows the numeric Value as its tooltip.
            if (_button.Bounds.Contains(pt))
            {
                return ButtonToolTipText;
            }
            if (ProgressBarBounds.Contains(pt))
            {
                return Value.ToString();
            }
            return base.GetToolTipTextForPoint(pt);
        }
        
        /// <summary>
        /// Get preferred client size - in other words, ignore the padding
        /// </summary>
        /// <param name="forceUnwrappedText"></param>
        /// <returns></returns>
        public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {
            // The bar reserves at least 30 by 10 so it stays visible; in both button modes the
            // button width is added, so a 16-wide button gives a preferred width of 46, and the
            // height grows to the button height if that is taller.
            var sizeF = new SizeF(PREFERRED_MIN_PROGRESS_BAR_WIDTH, PREFERRED_MIN_PROGRESS_BAR_HEIGHT);
            if ((ButtonMode == ButtonDisplayMode.ShowButton) || (ButtonMode == ButtonDisplayMode.LeaveWhiteSpaceForButton))
            {
                sizeF.Width += _button.Size.Width;
                if (sizeF.Height < _button.Size.Height)
                {
                    sizeF.Height = _button.Size.Height;
                }
            }
            return sizeF;
        }
        #endregion

        #region Mouse Event Processing
        
        /// <summary>
        /// Internal method to be called to process mouse-leave events.
        /// </summary>
        /// <param name="args">event arguments.</param>
        protected override void OnMouseLeave(EventArgs args)
        {
            if ((ButtonMode == ButtonDisplayMode.ShowButton) && (_button.MouseOverButton))
            {
                _button.ProcessMouseLeave(args);
            }
            base.OnMouseLeave(args);
        }

        /// <summary>
        /// Internal method to be called to process mouse-move events.
        /// </summary>
        /// <param name="args">event arguments.</param>
        /// <returns>
        /// Return true to indicate that the event was handled by the cell - and there is 
        /// no need to invoke a tool tip.
        /// </returns>
        protected override bool OnMouseMove(WorldMouseEventArgs args)
        {
            // Once a press began on the button, moves go to the button even outside its bounds or
            // in other modes, so a drag off the button is still tracked until release.
            if (((ButtonMode == ButtonDisplayMode.ShowButton) && (_button.Bounds.Contains(args.Location))) || (_button.MouseDownOnButton))
            {
                _button.ProcessMouseMove(args);
                return true;
            }
            
            // The pointer left the button but is still in the cell, so the button gets its own
            // leave to clear the hover state.
            if ((ButtonMode == ButtonDisplayMode.ShowButton) && (_button.MouseOverButton))
            {
                _button.ProcessMouseLeave(args);
            }

            return base.OnMouseMove(args);

        }

        /// <summary>
        /// Internal method to be called to process mouse-down events.
        /// </summary>
        /// <param name="args">event arguments.</param>
        /// <returns>
        /// Return true to indicate that the event was handled by the cell - and there is 
        /// no need to pass the event on to other cells.
        /// </returns>
        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            // The base handler runs first regardless of the button; its return value is ignored
            // and only a button hit reports the event as handled.
            base.OnMouseDown(args);
            
            if (((ButtonMode == ButtonDisplayMode.ShowButton) && (_button.Bounds.Contains(args.Location))) || (_button.MouseDownOnButton))
            {
                _button.ProcessMouseDown(args);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Internal method to be called to process mouse-up events.
        /// </summary>
        /// <param name="args">event arguments.</param>
        /// <returns>
        /// Return true to indicate that the event was handled by the cell - and there is 
        /// no need to pass the event on to other cells.
        /// </returns>
        protected override bool OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);
            if (((ButtonMode == ButtonDisplayMode.ShowButton) && (_button.Bounds.Contains(args.Location))) || (_button.MouseDownOnButton))
            {
                _button.ProcessMouseUp(args);
            }
            // Mouse-up always reports unhandled so other cells still see the release, even after
            // the button processed it.
            return false;
        }

        /// <summary>
        /// Protected method to handle mouse-double-click events.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        /// <returns>
        /// Return true to indicate that the event was handled by the cell and
        /// no more processing is required. 
        /// </returns>
        protected override bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            // A double-click on the button is swallowed so it does not also trigger the cell's
            // double-click behaviour.
            if (ButtonMode == ButtonDisplayMode.ShowButton)
            {
                if (_button.Bounds.Contains(args.Location))
                {
                    return true;
                }
            }
            return base.OnMouseDoubleClick(args);
        }
        #endregion

        #region Paint processing

        /// <summary>
        /// Internal method to be called to handle painting of this cell.
        /// </summary>
        /// <param name="graphics"></param>
        protected override void OnPaint(Graphics graphics)
        {
            base.OnPaint(graphics);

            DrawProgressBar(graphics);
            if (ButtonMode == ButtonDisplayMode.ShowButton)
            {
               _button.ProcessPaint(graphics);
            }
        }

        /// <summary>
        /// Rectangular region where progress bar is shown.
        /// </summary>
        private RectangleF ProgressBarBounds
        {
            get
            {
                var rect = ClientBounds;

                if ((ButtonMode == ButtonDisplayMode.ShowButton) || (ButtonMode == ButtonDisplayMode.LeaveWhiteSpaceForButton))
                {
                    // In both button modes the button's width is cut from the right of the client
                    // area; LeaveWhiteSpaceForButton reserves this space without painting the
                    // button.
                    rect.Width -= _button.Size.Width;
                }
                return rect;
            }
        }

        /// <summary>
        /// Draw the progress bar
        /// </summary>
        /// <param name="graphics">The graphics object</param>
        private void DrawProgressBar(Graphics graphics)
        {
            var fillRect = ProgressBarBounds;
            
            // Fill width is the fraction of the range covered; with Minimum 0, Maximum 200 and
            // Value 50 a 100-wide bar fills 25. Minimum and Maximum setters keep Maximum above
            // Minimum, so the divisor is never zero unless Minimum + 1 or Maximum - 1 overflows.
            fillRect.Width *= ((float)(Value - Minimum) / (float)(Maximum - Minimum));

            // The gradient runs bottom to top, and the end point one pixel above Top keeps the top
            // row inside the gradient rather than at its wrap-around edge.
            Brush brush = new LinearGradientBrush(new PointF(fillRect.Left, fillRect.Bottom), new PointF(fillRect.Left, fillRect.Top - 1), new Melmedex.Utilities.Color(0, 175, 80, 255), new Melmedex.Utilities.Color(222, 237, 229, 255));
            graphics.FillRectangle(brush, fillRect);
            // The brush is created on every paint, so it is disposed here after the fill.
            brush.Dispose();
        }
        #endregion

        #region Implementation of IBasicButtonHost

        Control BasicButton.IBasicButtonHost.Control
        {
            get
            {
                return ParentGridView;
            }
        }

        Font BasicButton.IBasicButtonHost.Font
        {
            get
            {
                return Font;
            }
        }

        PointF BasicButton.IBasicButtonHost.ButtonLocation
        {
            get
            {
                var progBarRect = ProgressBarBounds;
                float x = progBarRect.Right;
                // The button sits just right of the bar, centred vertically; with a 20-high bar
                // and a 16-high button y is Top + 2.
                float y = progBarRect.Top + ((progBarRect.Height - _button.Size.Height) / 2);
                return new PointF(x,y);
            }
        }

        void BasicButton.IBasicButtonHost.MarkButtonBoundsDirty()
        {
            MarkCellDirty();
        }

        void BasicButton.IBasicButtonHost.MarkButtonSizeChanged()
        {
            // A button size change alters the preferred size, so the cached size must be
            // recomputed, not just repainted.
            MarkCachedSizeInvalid();
        }

        void BasicButton.IBasicButtonHost.OnButtonClick(EventArgs args)
        {
            if (ButtonClicked != null)
            {
                ButtonClicked(this, args);
            }
        }
        #endregion
    }
}
