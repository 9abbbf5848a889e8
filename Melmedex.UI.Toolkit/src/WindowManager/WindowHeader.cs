/*
 * Draws a window title bar and turns mouse input on it into button events. Up to nine 16 px
 * buttons are packed from the right edge in a fixed order (Close, Minimize, Pin, Restore,
 * KeepOnTop, KeepOpen, DropDown, Arrange, AuxDropDown). Each button's position comes from how many
 * visible buttons sit to its right, plus the drop-down caption width for the last two, and the
 * title fills what is left on the left. OnPaint and the mouse handlers share the same computed
 * bounds, so a button is hit-tested exactly where it is drawn. The hover region selects the
 * highlight and the tooltip, and a press flag per button makes a click fire only when the left
 * button goes down and comes up on the same button.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Events;
using Melmedex.UI.Toolkit.Serialization.SerializableObjects;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.WindowManager
{
    /// <summary>
    /// The default title bar of the windows in WindowManager.
    /// </summary>
    public class WindowHeader : UserControl
    {
        /// <summary>
        /// Empty, Drop down, Auxiliary drop down, arrange, pin, close, minimize, restore, keep on top, or keep open.
        /// </summary>
        internal enum ButtonRegion
        {
            /// <summary>
            /// Order matters: each value's number indexes ToolTipTextMap, from None = 0 up to
            /// KeepOpen = 9.
            /// </summary>
            None,
            DropDown,
            AuxDropDown,
            Arrange,
            Pin,
            Close,
            Minimize,
            Restore,
            KeepOnTop,
            KeepOpen
        }

        //--------------------------------------------------------------
        #region Members
        //--------------------------------------------------------------

        private string _text;
        /// <summary>
        /// Button under the pointer, or None; set by OnMouseMove, reset by OnMouseLeave, and read
        /// by DrawHighlight and the tooltip lookup.
        /// </summary>
        private ButtonRegion _regionMouseIsIn;
        /// <summary>
        /// True between a left press and the next left release; writing it through the property
        /// requests a repaint whenever it changes.
        /// </summary>
        private bool _leftMouseButtonIsDown;
        /// <summary>
        /// Each flag records that the left press started on that button; OnMouseUp requires it
        /// before raising the click, and every left release clears all of them.
        /// </summary>
        private bool _mouseDownOnCloseButton;
        private bool _mouseDownOnDropDownButton;
        private bool _mouseDownOnAuxDropDownButton;
        private bool _mouseDownOnArrangeButton;
        private bool _mouseDownOnPinButton;
        private bool _mouseDownOnMinimizeButton;
        private bool _mouseDownOnRestoreButton;
        private bool _mouseDownOnKeepOnTopButton;
        private bool _mouseDownOnKeepOpenButton;
        /// <summary>
        /// Slot geometry: each button takes BUTTON_WIDTH plus OFFSET_BETWEEN_BUTTONS, so 18 px per
        /// slot, counted back from the right edge.
        /// </summary>
        private const int BUTTON_WIDTH = 16; // px
        private const int BUTTON_HEIGHT = 16; // px
        private const int OFFSET_BETWEEN_BUTTONS = 2; // px
        /// <summary>
        /// The title starts TEXT_LEFT_OFFSET from the left, or IMAGE_SIZE + TEXT_LEFT_OFFSET = 19
        /// px when LeftImage is set.
        /// </summary>
        private const int TEXT_LEFT_OFFSET = 3; // px
        private const int IMAGE_SIZE = 16; // px
        private bool _active;
        /// <summary>
        /// Tooltip strings indexed by (int)ButtonRegion, so it needs one entry per region value;
        /// entry 0 is kept in step with Text.
        /// </summary>
        private string[] _tooltipTextMap;
        private Image _leftImage;
        private Image _arrangeImage;
        /// <summary>
        /// Gradient colours; the Style setter overwrites all four, and these initial values match
        /// its Enhanced branch.
        /// </summary>
        internal Melmedex.Utilities.Color _activeStartColor = Utilities.Palette.Navy;
        internal Melmedex.Utilities.Color _activeEndColor = Utilities.Palette.LightBlue;
        internal Melmedex.Utilities.Color _inactiveStartColor = Utilities.Palette.Gray;
        internal Melmedex.Utilities.Color _inactiveEndColor = Utilities.Palette.LightGray;
        private Style _style;
        /// <summary>
        /// Toggle states, set through the properties (which repaint) or flipped directly by the
        /// On...ButtonClicked methods.
        /// </summary>
        private bool _pinState;
        private bool _keepOnTopState;
        private bool _keepOpenState;
        private string _dropDownText;
        private string _auxDropDownText;
        /// <summary>
        /// Default layout shows DropDown, AuxDropDown, Arrange, Close and Pin; Minimize, Restore,
        /// KeepOpen and KeepOnTop start hidden.
        /// </summary>
        private bool _dropDownVisible = true;
        private bool _auxDropDownVisible = true;
        private bool _arrangeVisible = true;
        private bool _closeVisible = true;
        private bool _pinVisible = true;
        private bool _minimizeVisible;
        private bool _restoreVisible;
        private bool _keepOpenVisible;
        private bool _keepOnTopVisible;

        /// <summary>
        /// Snapshot filled by SaveButtonState and consumed by RestoreButtonState; it is null
        /// outside that pair of calls.
        /// </summary>
        private List<bool> _buttonStates;

        //--------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------

        #region Public properties

        /// <summary> Whether the header is drawn in its active or inactive state.</summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                // Unlike most setters here, this one repaints even when the value is unchanged;
                // the background gradient depends on it.
                _active = value;
                Invalidate();
            }
        }
        internal string[] ToolTipTextMap
        {
            get { return _tooltipTextMap; }
            set
            {
                // The caller's array is stored, not copied, so writing entry 0 also changes the
                // caller's array; entry 0 is refreshed only here and in the Text setter.
                _tooltipTextMap = value;
                if (_tooltipTextMap != null && _tooltipTextMap.Length > 0)
                {
                    _tooltipTextMap[0] = this.Text;
                }
            }
        }
        /// <summary> An image that will be displayed in the upper left corner of the header. </summary>
        public Image LeftImage
        {
            get { return _leftImage; }
            set
            {
                // No repaint is requested here; the image shows at the next paint, where it also
                // moves the title start from 3 to 19 px and widens CollapsedWidth.
                _leftImage = value;
            }
        }

        internal Image ArrangeImage
        {
            get { return _arrangeImage; }
            set
            {
                // Repaints only when a different image is assigned; DrawArrangeButton draws
                // whatever is stored here.
                if (_arrangeImage != value)
                {
                    _arrangeImage = value;
                    Invalidate();
                }
            }
        }

        /// <summary> The drop down button event. </summary>
        public event EventDelegate DropDownButtonClicked;

        /// <summary> The aux drop down button event. </summary>
        public event EventDelegate AuxDropDownButtonClicked;

        /// <summary> The arrange button event. </summary>
        public event EventDelegate ArrangeButtonClicked;

        /// <summary> The close button event. </summary>
        public event EventDelegate CloseButtonClicked;

        /// <summary> The pin button event. </summary>
        public event EventDelegate PinButtonClicked;

        /// <summary> The restore button event. </summary>
        public event EventDelegate RestoreButtonClicked;

        /// <summary> The minimize button event. </summary>
        public event EventDelegate MinimizeButtonClicked;

        /// <summary> The keep on top button event. </summary>
        public event EventDelegate KeepOnTopButtonClicked;

        /// <summary> The keep open button event. </summary>
        public event EventDelegate KeepOpenButtonClicked;

        /// <summary> Style of the header. Options are Blue and White </summary>
        public Style Style
        {
            get { return _style; }
            set
            {
                _style = value;
                // Any value other than Enhanced takes the default branch; the two branches differ
                // only in the active start colour.
                switch (_style)
                {
                    case Style.Enhanced:
                        _activeStartColor = Utilities.Palette.Navy;
                        _activeEndColor = Utilities.Palette.LightBlue;
                        _inactiveStartColor = Utilities.Palette.Gray;
                        _inactiveEndColor = Utilities.Palette.LightGray;
                        break;
  
                    default:
                        _activeStartColor = Utilities.Palette.Blue;
                        _activeEndColor = Utilities.Palette.LightBlue;
                        _inactiveStartColor = Utilities.Palette.Gray;
                        _inactiveEndColor = Utilities.Palette.LightGray;
                        break;
                }
                this.Invalidate();
            }
        }

        /// <summary> State of the pin button. True if checked, false otherwise </summary>
        public bool PinState
        {
            get { return _pinState; }
            set
            {
                // Setting the same value returns early without a repaint; a click toggles
                // _pinState directly rather than going through this setter.
                if (_pinState == value)
                {
                    return;
                }
                _pinState = value;
                Invalidate();
            }
        }

        /// <summary> State of the keep on top button. True if checked, false otherwise </summary>
        public bool KeepOnTopState
        {
            get { return _keepOnTopState; }
            set
            {
                if (_keepOnTopState == value)
                {
                    return;
                }
                _keepOnTopState = value;
                Invalidate();
            }
        }

        /// <summary> State of the keep open button. True if checked, false otherwise </summary>
        public bool KeepOpenState
        {
            get { return _keepOpenState; }
            set
            {
                if (_keepOpenState == value)
                {
                    return;
                }
                _keepOpenState = value;
                Invalidate();
            }
        }

        /// <summary> The text drawn next to the drop down button on the window header. </summary>
        public string DropDownText
        {
            get { return _dropDownText; }
            set
            {
                // Changing the caption also moves Arrange and AuxDropDown, whose X is shifted left
                // by the measured caption width.
                if (_dropDownText == value)
                {
                    return;
                }
                _dropDownText = value;
                Invalidate();
            }
        }

        /// <summary> The text drawn next to the auxiliary drop down button on the window header. </summary>
        public string AuxDropDownText
        {
            get { return _auxDropDownText; }
            set
            {
                // The aux caption width narrows the title area computed in TextBounds.
                if (_auxDropDownText == value)
                {
                    return;
                }
                _auxDropDownText = value;
                Invalidate();
            }
        }

        /// <summary> Whether the drop down button should be drawn in the header. </summary>
        public bool DropDownVisible
        {
            get { return _dropDownVisible; }
            set
            {
                // Hiding a button frees its slot, and every button laid out to its left moves 18
                // px right; hidden buttons are skipped by both drawing and hit testing.
                if (_dropDownVisible == value)
                {
                    return;
                }
                _dropDownVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the aux drop down button should be drawn in the header. </summary>
        public bool AuxDropDownVisible
        {
            get { return _auxDropDownVisible; }
            set
            {
                if (_auxDropDownVisible == value)
                {
                    return;
                }
                _auxDropDownVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the arrange button should be drawn in the header. </summary>
        public bool ArrangeVisible
        {
            get { return _arrangeVisible; }
            set
            {
                if (_arrangeVisible == value)
                {
                    return;
                }
                _arrangeVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the close button should be drawn in the header. </summary>
        public bool CloseVisible
        {
            get { return _closeVisible; }
            set
            {
                // Close takes slot 0, so hiding it drops every other visible button's slot by one.
                // Example: at width 200, Pin moves from x = 164 to x = 182.
                if (_closeVisible == value)
                {
                    return;
                }
                _closeVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the pin button should be drawn in the header. </summary>
        public bool PinVisible
        {
            get { return _pinVisible; }
            set
            {
                // Pin counts only Close and Minimize to its right, so its visibility shifts
                // Restore and every button further left.
                if (_pinVisible == value)
                {
                    return;
                }
                _pinVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the minimize button should be drawn in the header. </summary>
        public bool MinimizeVisible
        {
            get { return _minimizeVisible; }
            set
            {
                if (_minimizeVisible == value)
                {
                    return;
                }
                _minimizeVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the restore button is to be drawn </summary>
        public bool RestoreVisible
        {
            get { return _restoreVisible; }
            set
            {
                if (_restoreVisible == value)
                {
                    return;
                }
                _restoreVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the keep open button is to be drawn </summary>
        public bool KeepOpenVisible
        {
            get { return _keepOpenVisible; }
            set
            {
                if (_keepOpenVisible == value)
                {
                    return;
                }
                _keepOpenVisible = value;
                Invalidate();
            }
        }

        /// <summary> Whether the keep on top button is to be drawn </summary>
        public bool KeepOnTopVisible
        {
            get { return _keepOnTopVisible; }
            set
            {
                if (_keepOnTopVisible == value)
                {
                    return;
                }
                _keepOnTopVisible = value;
                Invalidate();
            }
        }

        #endregion

        #region ctor

        public WindowHeader()
        {
            // _text starts empty rather than null, so Text never returns null when no proxy text
            // is set.
            this._regionMouseIsIn = WindowHeader.ButtonRegion.None;
            this._text = "";
            this._leftMouseButtonIsDown = false;
            _arrangeImage = EmbeddedImageAndIconLibrary.ArrangeHorizontally_16x16;
            // Both handlers attached here are removed again in Dispose.
            BeforeToolTip += WindowHeader_ToolTip;
            Margins = Padding.Empty;
            ParentChanged += WindowHeader_ParentChanged;
        }

        public override void Dispose()
        {
            // Detaches the handlers attached in the constructor before the base class disposes.
            BeforeToolTip -= WindowHeader_ToolTip;
            ParentChanged -= WindowHeader_ParentChanged;
            base.Dispose();
        }

        private void WindowHeader_ParentChanged(object sender, EventArgs args)
        {
            // Only attaching to a parent copies its font; on detach the current font is kept.
            if (Parent != null)
            {
                Font = Parent.Font;
            }
        }

        private void WindowHeader_ToolTip(object sender, ToolTipEventArgs args)
        {
            // Suppresses the tooltip while the pointer is over no button.
            if (RegionMouseIsIn == ButtonRegion.None)
            {
                args.Cancel = true;
            }
        }

        internal void SaveButtonState()
        {
            // A new list is built on every call, so a second save replaces the first snapshot. The
            // order of the nine entries is the index layout RestoreButtonState reads back, so the
            // two methods must stay in step.
            _buttonStates = new List<bool>();

            _buttonStates.Add(_closeVisible);
            _buttonStates.Add(_dropDownVisible);
            _buttonStates.Add(_auxDropDownVisible);
            _buttonStates.Add(_arrangeVisible);
            _buttonStates.Add(_keepOnTopVisible);
            _buttonStates.Add(_keepOpenVisible);
            _buttonStates.Add(_minimizeVisible);
            _buttonStates.Add(_pinVisible);
            _buttonStates.Add(_restoreVisible);
        }

        internal void RestoreButtonState()
        {
            // Requires a prior SaveButtonState. Fields are written directly, skipping the setters,
            // so no repaint is requested here.
            this._closeVisible = _buttonStates[0];
            this._dropDownVisible = _buttonStates[1];
            this._auxDropDownVisible = _buttonStates[2];
            this._arrangeVisible = _buttonStates[3];
            this._keepOnTopVisible = _buttonStates[4];
            this._keepOpenVisible = _buttonStates[5];
            this._minimizeVisible = _buttonStates[6];
            this._pinVisible = _buttonStates[7];
            this._restoreVisible = _buttonStates[8];
            // Clearing the snapshot pairs each save with one restore; a second restore without a
            // new save indexes a null list and throws NullReferenceException.
            _buttonStates = null;

        }

        internal void HideAllButtons()
        {
            // Writes the fields directly, skipping the setters' Invalidate. With every button
            // hidden, TextBounds gives the title the full width.
            this._closeVisible = false;
            this._dropDownVisible = false;
            this._auxDropDownVisible = false;
            this._arrangeVisible =  false;
            this._keepOnTopVisible = false;
            this._keepOpenVisible = false;
            this._minimizeVisible = false;
            this._pinVisible =   false;
            this._restoreVisible = false;
        }

        string _proxyText;
        /// <summary>Text of the header when windows are in a stack. </summary>
        public string ProxyText
        {
            get { return _proxyText; }
            set
            {
                // When non-empty, this text replaces _text as the value of Text, so the drawn
                // title and CollapsedWidth use it.
                if (value != _proxyText)
                {
                    _proxyText = value;
                    Invalidate();
                }
            }
        }

        ///<summary>
        ///Initializes a new instance of the WindowHeader.
        ///</summary>
        ///<param name="text">The text to be shown in the header.</param>
        public WindowHeader(string text)
            : this()
        {
            // Goes through the Text setter, so a null argument becomes an empty string.
            this.Text = text;
        }

        ///<summary>
        ///The text that is drawn on the window header.
        ///</summary>
        public string Text
        {
            get
            {
                // Null or empty proxy text falls back to _text.
                if (!string.IsNullOrEmpty(_proxyText))
                {
                    return _proxyText;
                }
                else
                {
                    return _text;
                }
            }
            set
            {
                // Compares against the displayed text, which is the proxy text while one is set,
                // so a value equal to it leaves _text unchanged.
                if (value != this.Text)
                {
                    this._text = value ?? "";
                    if (_tooltipTextMap != null && _tooltipTextMap.Length > 0)
                    {
                        // Reads the getter again, so entry 0 receives the proxy text when one is
                        // set.
                        _tooltipTextMap[0] = this.Text;
                    }
                    this.Invalidate();
                }
            }
        }
        #endregion

        //--------------------------------------------------------------
        #region Protected Methods
        //--------------------------------------------------------------
        #region Painting

        ///<summary>
        ///Draws the UserControl as per its current state.
        ///</summary>
        ///<param name="args">The PaintEventArgs that is supplied with the paint method.</param>
        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
        {
            // background

            Point startPoint = new Point(0, 0);
            // Horizontal gradient across the full width; Active picks the active or the inactive
            // colour pair.
            Point endPoint = new Point(Size.Width, 0);
            LinearGradientBrush lb = new LinearGradientBrush(startPoint, endPoint,
                _active ? _activeStartColor : _inactiveStartColor,
                        _active ? _activeEndColor : _inactiveEndColor);
            Rectangle r = new Rectangle(0, 0, Size.Width, Size.Height);
            args.Graphics.FillRectangle(lb, r);
            // The brush is released right after the fill, before any button draws.
            lb.Dispose();
            
            // Buttons draw over the background, and each button's Draw method returns at once when
            // that button is hidden. The title draws last, after the icons and captions.
            DrawCloseButton(args.Graphics);
            DrawPinButton(args.Graphics);
            DrawRestoreButton(args.Graphics);
            DrawMinimizeButton(args.Graphics);
            DrawKeepOnTopButton(args.Graphics);
            DrawKeepOpenButton(args.Graphics);
            DrawDropDownButton(args.Graphics);
            DrawDropDownButtonText(args.Graphics);
            DrawArrangeButton(args.Graphics);
            DrawAuxDropDownButton(args.Graphics);
            DrawAuxDropDownButtonText(args.Graphics);
            DrawTitle(args.Graphics);

            base.OnPaint(args);
        }
        #endregion

        #region Mouse Functions

        ///<summary>
        ///Called when the Mouse moves onto the window header.
        ///</summary>
        ///<param name="args">The MouseEventArgs that is supplied with the method.</param>
        protected override void OnMouseMove(MouseEventArgs args)
        {
            // The first visible button whose bounds contain the pointer wins. The visibility test
            // matters because a hidden button's bounds still resolve to a slot; CloseButtonBounds,
            // for one, is slot 0 either way.
            if (CloseVisible && CloseButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.Close;
            }
            else if (DropDownVisible && DropDownButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.DropDown;
            }
            else if (AuxDropDownVisible && AuxDropDownButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.AuxDropDown;
            }
            else if (ArrangeVisible && ArrangeButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.Arrange;
            }
            else if (PinVisible && PinButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.Pin;
            }
            else if (MinimizeVisible && MinimizeButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.Minimize;
            }
            else if (RestoreVisible && RestoreButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.Restore;
            }
            else if (KeepOnTopVisible && KeepOnTopButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.KeepOnTop;
            }
            else if (KeepOpenVisible && KeepOpenButtonBounds.Contains(args.Location))
            {
                RegionMouseIsIn = ButtonRegion.KeepOpen;
            }
            else
            {
                RegionMouseIsIn = ButtonRegion.None;
            }

            // The region's number indexes the map, so None reads entry 0, the header text.
            if (_tooltipTextMap != null)
            { ToolTipText = _tooltipTextMap[(int)RegionMouseIsIn]; }

            base.OnMouseMove(args);
        }
        ///<summary>
        ///Called when mouse button is pressed over the window header.
        ///</summary>
        ///<param name="args">The MouseEventArgs that is supplied with the method.</param>
        protected override void OnMouseDown(MouseEventArgs args)
        {
            // Any non-left press sets this false, so only a left press can mark a button below.
            LeftMouseButtonIsDown = args.Button == MouseButton.Left;
            // Tests run in the same order as OnMouseMove and stop at the first hit, so each press
            // marks at most one button.
            if (LeftMouseButtonIsDown && CloseVisible && CloseButtonBounds.Contains(args.Location))
            {
                _mouseDownOnCloseButton = true;
            }
            else if (LeftMouseButtonIsDown && DropDownVisible && DropDownButtonBounds.Contains(args.Location))
            {
                _mouseDownOnDropDownButton = true;
            }
            else if (LeftMouseButtonIsDown && AuxDropDownVisible && AuxDropDownButtonBounds.Contains(args.Location))
            {
                _mouseDownOnAuxDropDownButton = true;
            }
            else if (LeftMouseButtonIsDown && ArrangeVisible && ArrangeButtonBounds.Contains(args.Location))
            {
                _mouseDownOnArrangeButton = true;
            }
            else if (LeftMouseButtonIsDown && PinVisible && PinButtonBounds.Contains(args.Location))
            {
                _mouseDownOnPinButton = true;
            }
            else if (LeftMouseButtonIsDown && MinimizeVisible && MinimizeButtonBounds.Contains(args.Location))
            {
                _mouseDownOnMinimizeButton = true;
            }
            else if (LeftMouseButtonIsDown && RestoreVisible && RestoreButtonBounds.Contains(args.Location))
            {
                _mouseDownOnRestoreButton = true;
            }
            else if (LeftMouseButtonIsDown && KeepOnTopVisible && KeepOnTopButtonBounds.Contains(args.Location))
            {
                _mouseDownOnKeepOnTopButton = true;
            }
            else if (LeftMouseButtonIsDown && KeepOpenVisible && KeepOpenButtonBounds.Contains(args.Location))
            {
                _mouseDownOnKeepOpenButton = true;
            }
            else
            {
                // Only presses that hit no visible button reach the base handler.
                base.OnMouseDown(args);
            }
        }
        ///<summary>
        ///Called when mouse button is released over the window header.
        ///</summary>
        ///<param name="args">The MouseEventArgs that is supplied with the method.</param>
        protected override void OnMouseUp(MouseEventArgs args)
        {
            bool eventHandled = false;
            #region Anything with a click event

            // A click needs the left button, this button's press flag, and a release inside the
            // same bounds. Example: pressing on Close and releasing over Pin raises nothing.
            if (args.Button == MouseButton.Left && _mouseDownOnCloseButton && CloseButtonBounds.Contains(args.Location))
            {
                // The handler runs before the press flags are reset below.
                OnCloseButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnDropDownButton && DropDownButtonBounds.Contains(args.Location))
            {
                OnDropDownButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnAuxDropDownButton && AuxDropDownButtonBounds.Contains(args.Location))
            {
                OnAuxDropDownButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnArrangeButton && ArrangeButtonBounds.Contains(args.Location))
            {
                OnArrangeButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnPinButton && PinButtonBounds.Contains(args.Location))
            {
                OnPinButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnMinimizeButton && MinimizeButtonBounds.Contains(args.Location))
            {
                OnMinimizeButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnRestoreButton && RestoreButtonBounds.Contains(args.Location))
            {
                OnRestoreButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnKeepOnTopButton && KeepOnTopButtonBounds.Contains(args.Location))
            {
                OnKeepOnTopButtonClicked(new EventArgs());
                eventHandled = true;
            }
            else if (args.Button == MouseButton.Left && _mouseDownOnKeepOpenButton && KeepOpenButtonBounds.Contains(args.Location))
            {
                OnKeepOpenButtonClicked(new EventArgs());
                eventHandled = true;
            }
            #endregion

            // Any left release clears all press flags, even when no click fired, so a press
            // dragged off its button and released elsewhere is dropped. Clearing
            // LeftMouseButtonIsDown also requests the repaint that shows toggles flipped by the
            // click methods.
            if (args.Button == MouseButton.Left)
            {
                LeftMouseButtonIsDown = false;
                _mouseDownOnCloseButton =
                _mouseDownOnDropDownButton =
                _mouseDownOnAuxDropDownButton =
                _mouseDownOnArrangeButton =
                _mouseDownOnPinButton =
                _mouseDownOnMinimizeButton =
                _mouseDownOnRestoreButton =
                _mouseDownOnKeepOnTopButton =
                _mouseDownOnKeepOpenButton = false;
            }

            // The base handler sees the release only when no click event was raised.
            if (!eventHandled)
            {
                base.OnMouseUp(args);
            }
        }
        ///<summary>
        ///Called when the mouse leaves the button.
        ///</summary>
        ///<param name="args">The MouseEventArgs that is supplied with the method.</param>
        protected override void OnMouseLeave(EventArgs args)
        {
            // Clearing the region removes the hover highlight; the press flags stay set until the
            // next left release.
            RegionMouseIsIn = ButtonRegion.None;
            base.OnMouseLeave(args);
        }
        #endregion

        //--------------------------------------------------------------
        #region Events
        //--------------------------------------------------------------
        ///<summary>
        ///Raises the DropDownButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnDropDownButtonClicked(EventArgs args)
        {
            // Does nothing when no handler is attached.
            if (DropDownButtonClicked != null)
                DropDownButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the auxiliary DropDownButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnAuxDropDownButtonClicked(EventArgs args)
        {
            if (AuxDropDownButtonClicked != null)
                AuxDropDownButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the ArrangeButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnArrangeButtonClicked(EventArgs args)
        {
            if (ArrangeButtonClicked != null)
                ArrangeButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the CloseButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnCloseButtonClicked(EventArgs args)
        {
            if (CloseButtonClicked != null)
                CloseButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the PinButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnPinButtonClicked(EventArgs args)
        {
            // The state flips before handlers run, so they read the new value. The field is
            // written directly and no repaint is requested here; when raised from OnMouseUp,
            // clearing LeftMouseButtonIsDown afterwards triggers it.
            _pinState = !_pinState;

            if (PinButtonClicked != null)
                PinButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the MinimizeButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnMinimizeButtonClicked(EventArgs args)
        {
            if (MinimizeButtonClicked != null)
                MinimizeButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the RestoreButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnRestoreButtonClicked(EventArgs args)
        {
            if (RestoreButtonClicked != null)
                RestoreButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the KeepOnTopButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnKeepOnTopButtonClicked(EventArgs args)
        {
            // Flipped before the handlers run and without a repaint, as in OnPinButtonClicked;
            // DrawHighlight shows the checked fill from this value.
            _keepOnTopState = !_keepOnTopState;

            if (KeepOnTopButtonClicked != null)
                KeepOnTopButtonClicked.Invoke(this, args);
        }
        ///<summary>
        ///Raises the KeepOpenButtonClicked event.
        ///</summary>
        ///<param name="args">The EventArgs that is supplied with the event.</param>
        protected virtual void OnKeepOpenButtonClicked(EventArgs args)
        {
            // Same order as KeepOnTop: the state flips first, so handlers see the new value and
            // the next paint shows the checked fill.
            _keepOpenState = !_keepOpenState;

            if (KeepOpenButtonClicked != null)
                KeepOpenButtonClicked.Invoke(this, args);
        }
        #endregion

        #region calculated properties

        /// <summary>
        /// Slot n counts from the right edge: x = Width − (n + 1) × 18, and y centres the 16 px
        /// button. Example: at size 200×20, n = 0 gives (182, 2, 16, 16) and n = 2 gives x = 146.
        /// </summary>
        private Rectangle ButtonBounds(int numRHSButton)
        {
            Size size = Size;
            int xPosition = size.Width - (1 + numRHSButton) * (BUTTON_WIDTH + OFFSET_BETWEEN_BUTTONS);
            Point location = new Point(xPosition, (size.Height - BUTTON_HEIGHT) / 2);
            Size s = new Size(BUTTON_WIDTH, BUTTON_HEIGHT);
            return new Rectangle(location, s);
        }

        private Rectangle CloseButtonBounds
        {
            // Close uses slot 0 whether or not it is visible.
            get { return ButtonBounds(0); }
        }

        private Rectangle MinimizeButtonBounds
        {
            get
            {
                // Counts only visible buttons to its right: slot 1 with Close shown, slot 0
                // without.
                int numRHSButton = this.CloseVisible ? 1 : 0;
                return ButtonBounds(numRHSButton);
            }
        }

        private Rectangle PinButtonBounds
        {
            get
            {
                // The pin slot counts Close and Minimize to its right.
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                return ButtonBounds(numRHSButton);
            }
        }
        private Rectangle RestoreButtonBounds
        {
            get
            {
                // Restore sits left of Close, Minimize and Pin, using one slot for each of them
                // that is visible.
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                numRHSButton += this.PinVisible ? 1 : 0;
                return ButtonBounds(numRHSButton);
            }
        }
        private Rectangle KeepOnTopButtonBounds
        {
            get
            {
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                numRHSButton += this.PinVisible ? 1 : 0;
                numRHSButton += this.RestoreVisible ? 1 : 0;
                return ButtonBounds(numRHSButton);
            }
        }
        private Rectangle KeepOpenButtonBounds
        {
            get
            {
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                numRHSButton += this.PinVisible ? 1 : 0;
                numRHSButton += this.RestoreVisible ? 1 : 0;
                numRHSButton += this.KeepOnTopVisible ? 1 : 0;
                return ButtonBounds(numRHSButton);
            }
        }

        internal Rectangle DropDownButtonBounds
        {
            get
            {
                // Counts all six buttons that can sit to its right. With default visibility only
                // Close and Pin are among them, so it takes slot 2, x = 146 at width 200.
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                numRHSButton += this.PinVisible ? 1 : 0;
                numRHSButton += this.RestoreVisible ? 1 : 0;
                numRHSButton += this.KeepOnTopVisible ? 1 : 0;
                numRHSButton += this.KeepOpenVisible ? 1 : 0;
                return ButtonBounds(numRHSButton);
            }
        }

        internal Rectangle ArrangeButtonBounds
        {
            get
            {
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                numRHSButton += this.PinVisible ? 1 : 0;
                numRHSButton += this.RestoreVisible ? 1 : 0;
                numRHSButton += this.KeepOnTopVisible ? 1 : 0;
                numRHSButton += this.KeepOpenVisible ? 1 : 0;
                numRHSButton += this.DropDownVisible ? 1 : 0;
                // The slot after DropDown, moved left by the drop-down caption width so the
                // caption fits between them. Example: width 200 with default visibility gives slot
                // 3, x = 128; a 40 px caption moves it to 88.
                Rectangle bounds = ButtonBounds(numRHSButton);
                Rectangle textBounds = DropDownButtonTextBounds;
                bounds.X -= textBounds.Width;
                return bounds;
            }
        }

        internal Rectangle AuxDropDownButtonBounds
        {
            get
            {
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                numRHSButton += this.PinVisible ? 1 : 0;
                numRHSButton += this.RestoreVisible ? 1 : 0;
                numRHSButton += this.KeepOnTopVisible ? 1 : 0;
                numRHSButton += this.KeepOpenVisible ? 1 : 0;
                numRHSButton += this.DropDownVisible ? 1 : 0;
                numRHSButton += this.ArrangeVisible ? 1 : 0;
                Rectangle bounds = ButtonBounds(numRHSButton);
                // Also shifted by the drop-down caption width; its own caption goes to its left in
                // AuxDropDownButtonTextBounds. Default visibility at width 200 gives slot 4, x =
                // 110, or 70 with a 40 px drop-down caption.
                Rectangle textBounds = DropDownButtonTextBounds;
                bounds.X -= textBounds.Width;
                return bounds;
            }
        }

        private Rectangle DropDownButtonTextBounds
        {
            get
            {
                // An empty rectangle (width 0) when the button is hidden or has no caption, which
                // makes the X shifts in ArrangeButtonBounds and AuxDropDownButtonBounds zero.
                if (!DropDownVisible)
                {
                    return Rectangle.Empty;
                }

                if (string.IsNullOrEmpty(DropDownText))
                {
                    return Rectangle.Empty;
                }

                Rectangle buttonBounds = DropDownButtonBounds;
                Size size = this.Size;
                // Size.Truncate drops the fractional part of the measured size.
                Size dropDownTextSize = Size.Truncate(Graphics.MeasureStringWithNonspecificGraphics(DropDownText, Font));
                // The caption's right edge meets the drop-down button's left edge, vertically
                // centred. Example: button x = 146, caption 40×13, height 20 gives (106, 3, 40,
                // 13).
                return new Rectangle(new Point(buttonBounds.X - dropDownTextSize.Width, (size.Height - dropDownTextSize.Height) / 2), dropDownTextSize);
            }

        }

        private Rectangle AuxDropDownButtonTextBounds
        {
            get
            {
                if (!AuxDropDownVisible)
                {
                    return Rectangle.Empty;
                }

                if (string.IsNullOrEmpty(AuxDropDownText))
                {
                    return Rectangle.Empty;
                }

                Rectangle buttonBounds = AuxDropDownButtonBounds;
                Size size = this.Size;
                Size auxDropDownTextSize = Size.Truncate(Graphics.MeasureStringWithNonspecificGraphics(AuxDropDownText, Font));
                // Placed the same way as the drop-down caption, ending at the aux button's left
                // edge and centred vertically.
                return new Rectangle(new Point(buttonBounds.X - auxDropDownTextSize.Width, (size.Height - auxDropDownTextSize.Height) / 2), auxDropDownTextSize);
            }
        }

        private Rectangle TextBounds
        {
            get
            {
                Size size = this.Size;
                Size s = Size.Truncate(Graphics.MeasureStringWithNonspecificGraphics(this.Text, Font));
                // The title starts at x = 3, or 19 when a left image is drawn.
                Point p = new Point(_leftImage != null ? IMAGE_SIZE + TEXT_LEFT_OFFSET : TEXT_LEFT_OFFSET, (size.Height - s.Height) / 2);

                // Counts every visible button; the count only decides the all-hidden case in the
                // width below.
                int numRHSButton = this.CloseVisible ? 1 : 0;
                numRHSButton += this.MinimizeVisible ? 1 : 0;
                numRHSButton += this.PinVisible ? 1 : 0;
                numRHSButton += this.RestoreVisible ? 1 : 0;
                numRHSButton += this.KeepOnTopVisible ? 1 : 0;
                numRHSButton += this.KeepOpenVisible ? 1 : 0;
                numRHSButton += this.DropDownVisible ? 1 : 0;
                numRHSButton += this.ArrangeVisible ? 1 : 0;
                numRHSButton += this.AuxDropDownVisible ? 1 : 0;
                // The title ends at the aux drop-down slot minus its caption width. That slot is
                // computed even when the aux button is hidden, so its space stays reserved.
                Rectangle auxButtonBounds =AuxDropDownButtonBounds;
                Rectangle textBounds = AuxDropDownButtonTextBounds;
                auxButtonBounds.X -= textBounds.Width;
                
                // yes, this is where they clip the text
                int width = (auxButtonBounds.X + (numRHSButton == 0 ? BUTTON_WIDTH + OFFSET_BETWEEN_BUTTONS : 0)) - p.X;

                // Worked widths at width 200 with no image: default layout gives 110 − 3 = 107;
                // with every button hidden, slot 0's x of 182 plus 18 gives 200, so the width is
                // 197.
                Size textsize = new Size(width, s.Height);
                return new Rectangle(p, textsize);
            }
        }
        #endregion

        internal int CollapsedWidth
        {
            get
            {
                // Title width plus its left offset plus one button width. Example: a 50 px title
                // and no left image give 50 + 3 + 16 = 69. It measures Text, so the proxy text
                // when one is set.
                Size size = Size.Truncate(Graphics.MeasureStringWithNonspecificGraphics(Text, Font));
                size.Width = size.Width + (_leftImage != null ? IMAGE_SIZE + TEXT_LEFT_OFFSET : TEXT_LEFT_OFFSET);
                size.Width += BUTTON_WIDTH;
                return size.Width;
            }
        }
        internal ButtonRegion RegionMouseIsIn
        {
            get { return _regionMouseIsIn;}
            set
            {
                // Repaints only on change, so moving within one button doesn't trigger a repaint
                // on every move.
                if (value != RegionMouseIsIn)
                {
                    _regionMouseIsIn = value;
                    Invalidate();
                }
            }
        }

        private bool LeftMouseButtonIsDown
        {
            get
            {
                return this._leftMouseButtonIsDown;
            }
            set
            {
                // Repaints only when the pressed state actually changes.
                if (value != LeftMouseButtonIsDown)
                {
                    _leftMouseButtonIsDown = value;
                    Invalidate();
                }
            }
        }

        //--------------------------------------------------------------
        #region private drawing methods
        //--------------------------------------------------------------	
        private void DrawHighlight(WindowHeader.ButtonRegion region, Melmedex.UI.Toolkit.Drawing.Graphics graphics, Rectangle buttonBounds)
        {
            // Grows the 16 px button box before filling it. Example: (182, 2, 16, 16) becomes
            // (180, 0, 20, 18) in Enhanced style and (180, 0, 20, 20) otherwise.
            if (this.Style == Style.Enhanced)
            {
                buttonBounds.Inflate(2, 1);
                buttonBounds.Y -= 1;
            }
            else
                buttonBounds.Inflate(2, 2);

            // A checked KeepOnTop or KeepOpen button gets a solid fill whether or not the pointer
            // is over it.
            if (region == WindowHeader.ButtonRegion.KeepOnTop && KeepOnTopVisible && KeepOnTopState
                || region == WindowHeader.ButtonRegion.KeepOpen && KeepOpenVisible && KeepOpenState)
            {
                SolidBrush brush = new SolidBrush(new Melmedex.Utilities.Color(250, 150, 50, 255));
                graphics.FillRectangle(brush, buttonBounds);
                brush.Dispose();
            }
            // On hover, other buttons get a fill, while the two toggles skip it and keep any
            // checked fill. Every hovered button gets a white outline.
            if (RegionMouseIsIn == region)
            {
                if (region != WindowHeader.ButtonRegion.KeepOnTop
                    && region != WindowHeader.ButtonRegion.KeepOpen)
                {
                    SolidBrush brush = new SolidBrush(new Melmedex.Utilities.Color(0, 38, 200, 50));
                    graphics.FillRectangle(brush, buttonBounds);
                    brush.Dispose();
                }
                graphics.DrawRectangle(Pens.White, buttonBounds);
            }
        }
        private void DrawCloseButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!CloseVisible)
            {
                return;
            }

            Rectangle bounds = CloseButtonBounds;
            // The highlight is drawn first so the icon lands on top of it.
            DrawHighlight(ButtonRegion.Close, graphics, bounds);
            graphics.DrawImage(
                this.Style == Style.Enhanced ?
                EmbeddedImageAndIconLibrary.LittleX_16x16 :
                   EmbeddedImageAndIconLibrary.X_16x16, bounds);
        }

        private void DrawPinButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!PinVisible)
            {
                return;
            }

            Rectangle bounds = PinButtonBounds;
            DrawHighlight(ButtonRegion.Pin, graphics, bounds);
            // The icon follows _pinState, so a click's toggle shows at the next paint.
            graphics.DrawImage((_pinState ? EmbeddedImageAndIconLibrary.Pinned_16x16 :
                                                EmbeddedImageAndIconLibrary.Unpinned_16x16), bounds);
        }

        private void DrawMinimizeButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!MinimizeVisible)
            {
                return;
            }
            Rectangle bounds = MinimizeButtonBounds;
            DrawHighlight(ButtonRegion.Minimize, graphics, bounds);
            // Enhanced style uses the small minimize icon; every other style uses the regular one.
            graphics.DrawImage(this.Style == Style.Enhanced ?
                EmbeddedImageAndIconLibrary.MinimizeSmall_16x16 : EmbeddedImageAndIconLibrary.Minimize_16x16, bounds);
        }

        private void DrawRestoreButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!RestoreVisible)
            {
                return;
            }
            Rectangle bounds = RestoreButtonBounds;
            DrawHighlight(ButtonRegion.Restore, graphics, bounds);
            graphics.DrawImage(
               EmbeddedImageAndIconLibrary.RestoreFullMode_16x16, bounds);
        }

        private void DrawKeepOnTopButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!KeepOnTopVisible)
            {
                return;
            }

            Rectangle bounds = KeepOnTopButtonBounds;
            DrawHighlight(ButtonRegion.KeepOnTop, graphics, bounds);
            graphics.DrawImage(EmbeddedImageAndIconLibrary.KeepOnTop_16x16, bounds);
        }

        private void DrawKeepOpenButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!KeepOpenVisible)
            {
                return;
            }

            Rectangle bounds = KeepOpenButtonBounds;
            DrawHighlight(ButtonRegion.KeepOpen, graphics, bounds);
            graphics.DrawImage(EmbeddedImageAndIconLibrary.KeepOpen_16x16, bounds);
        }

        private void DrawDropDownButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!DropDownVisible)
            {
                return;
            }

            Rectangle bounds = DropDownButtonBounds;
            DrawHighlight(ButtonRegion.DropDown, graphics, bounds);
            // The icon depends on style, while the aux drop-down below uses the white icon in
            // every style.
            if (this.Style == Style.Enhanced)
            {
                graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownBlueSmall_16x16, bounds);
            }
            else
            {
                graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownWhite_16x16, bounds);
            }
        }

        private void DrawDropDownButtonText(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!DropDownVisible)
            {
                return;
            }
            
            if (string.IsNullOrEmpty(DropDownText))
            {
                return;
            }

            Rectangle bounds = DropDownButtonTextBounds;
            // The caption is drawn in white into the measured bounds, with ellipsis trimming when
            // it doesn't fit.
            StringFormat format = new StringFormat();
            format.HorizontalAlignment = StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            TextRenderer.DrawText(graphics, Pens.White, this.Font, bounds, format, DropDownText);
            format.Dispose();
        }

        private void DrawArrangeButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!ArrangeVisible)
            {
                return;
            }
            Rectangle bounds = ArrangeButtonBounds;
            DrawHighlight(ButtonRegion.Arrange, graphics, bounds);
            // Uses the image set through ArrangeImage, which the constructor fills with a default.
            graphics.DrawImage(_arrangeImage, bounds);
        }

        private void DrawAuxDropDownButton(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!AuxDropDownVisible)
            {
                return;
            }

            Rectangle bounds = AuxDropDownButtonBounds;
            DrawHighlight(ButtonRegion.AuxDropDown, graphics, bounds);
            graphics.DrawImage(EmbeddedImageAndIconLibrary.DropdownWhite_16x16, bounds);
        }

        private void DrawAuxDropDownButtonText(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            if (!AuxDropDownVisible)
            {
                return;
            }

            if (string.IsNullOrEmpty(AuxDropDownText))
            {
                return;
            }

            Rectangle bounds = AuxDropDownButtonTextBounds;
            StringFormat format = new StringFormat();
            format.HorizontalAlignment = StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            // Drawn into the measured bounds left of the aux button, formatted like the drop-down
            // caption.
            TextRenderer.DrawText(graphics, Pens.White, this.Font, bounds, format, AuxDropDownText);
            format.Dispose();
        }

        private void DrawTitle(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            StringFormat format = new StringFormat();
            format.HorizontalAlignment = StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            if (_leftImage != null)
            {
                // The left image sits at x = 1, vertically centred; at height 20 it is placed at y
                // = 2.
                graphics.DrawImage(_leftImage, new Rectangle(1, (Height - IMAGE_SIZE) / 2, IMAGE_SIZE, IMAGE_SIZE));
            }
            // TextBounds ends where the right-hand buttons and captions begin, so ellipsis
            // trimming cuts a long title before it runs under them.
            TextRenderer.DrawText(graphics, Pens.White, this.Font, TextBounds, format, Text);
            format.Dispose();
        }
        #endregion
        #endregion
    }
}
