/*
 * Wraps a native rich-text widget behind IRichTextBox. The constructor creates the native object
 * and registers managed delegates for text-change and scroll notifications. Nearly every property
 * and method forwards to a matching native getter or setter through the handle in _pTextBox.
 * Native notifications come back through the On... handlers, which build event-argument objects
 * for the callback object set by SetCallbackObject; for scroll events they copy its chosen value
 * back to the native side. Dispose copies the current text into _textMirror before deleting the
 * native object, so Text still answers after MarkDisposed has cleared the handle.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Layout;
using Melmedex.UI.Toolkit.QT.Drawing;
using Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    using ScrollBarPolicyValue = ScrollBarPolicy;

    /// <summary>
    /// Supplies the base Control with this widget's handle and callback object through the
    /// overrides in the Internal region.
    /// </summary>
    public class RichTextBox : Control, IRichTextBox
    {
        /// <summary>
        /// Handle of the native rich-text widget; it becomes IntPtr.Zero once MarkDisposed has run,
        /// and that is the case the Text getter checks.
        /// </summary>
        private IntPtr _pTextBox;
        /// <summary>
        /// Copy of the text taken by an explicit Dispose. Only the Text getter reads it, and only
        /// when the handle is zero; it stays null if the control was never explicitly disposed.
        /// </summary>
        private string _textMirror;
        /// <summary>
        /// Receiver of the forwarded notifications. While it is null the On... handlers do nothing
        /// and scroll values pass through unchanged.
        /// </summary>
        private IRichTextBoxCallback _callbackObj;

        /// <summary>
        /// Each of the five delegate fields keeps its registered handler referenced from this
        /// object, so the garbage collector cannot reclaim a delegate while the native widget still
        /// holds it as a function pointer.
        /// </summary>
        private QTC.RichTextBox.melviren_qt_RichTextBox_textChangedEvent _textChangedEventDel;
        /// <summary>
        /// One delegate type serves both scroll directions; the vertical and horizontal instances
        /// are separate objects registered through separate native calls.
        /// </summary>
        private QTC.RichTextBox.melviren_qt_RichTextBox_scrollEvent _vScrollEventDel;
        private QTC.RichTextBox.melviren_qt_RichTextBox_scrollEvent _hScrollEventDel;
        private QTC.RichTextBox.melviren_qt_RichTextBox_scrollBarValueChangedEvent _vScrollBarValueChangedEventDel;
        private QTC.RichTextBox.melviren_qt_RichTextBox_scrollBarValueChangedEvent _hScrollBarValueChangedEventDel;

        public RichTextBox()
        {
            // The out argument and _deletedDel are members inherited from Control. The call
            // returns this widget's own handle, kept in _pTextBox, and fills the base class's
            // handle through the out parameter.
            _pTextBox = QTC.RichTextBox.new_melviren_qt_RichTextBox(out _pMelvirenCtrl, _deletedDel);
            // Each handler is first stored in its field and then that field is registered, so the
            // delegate instance given to native code is the one this object keeps alive.
            _textChangedEventDel = OnTextChanged;
            QTC.RichTextBox.melviren_qt_RichTextBox_setTextChangedEventCallback(_pTextBox, _textChangedEventDel);
            _vScrollEventDel = OnVerticalScroll;
            QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollEventCallback(_pTextBox, _vScrollEventDel);
            _hScrollEventDel = OnHorizontalScroll;
            QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollEventCallback(_pTextBox, _hScrollEventDel);
            _vScrollBarValueChangedEventDel = OnVScrollBarValueChanged;
            QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarValueChangedEventCallback(_pTextBox, _vScrollBarValueChangedEventDel);
            _hScrollBarValueChangedEventDel = OnHScrollBarValueChanged;
            QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarValueChangedEventCallback(_pTextBox, _hScrollBarValueChangedEventDel);
            
            // Runs only after all five callbacks are registered, so the native widget is fully
            // wired before the base initialisation starts.
            InitializeControl();
        }

        #region IControl
        public override Melmedex.Utilities.Color BackColor
        {
            set
            {
                CheckDisposed();
                // Color components are passed to native code in alpha, red, green, blue order.
                QTC.RichTextBox.melviren_qt_RichTextBox_setBackColor(_pTextBox, value.Alpha, value.Red, value.Green, value.Blue);
            }

            get
            {
                return(base.BackColor);
            }
        }

        public override Melmedex.Utilities.Color ForeColor
        {
            set
            {
                CheckDisposed();
                // Same alpha, red, green, blue argument order as the BackColor setter.
                QTC.RichTextBox.melviren_qt_RichTextBox_setForeColor(_pTextBox, value.Alpha, value.Red, value.Green, value.Blue);
            }

            get
            {
                return (base.ForeColor);
            }
        }
        #endregion

        #region IRichTextBox

        /// <summary>
        /// The getter skips CheckDisposed. With a live handle it reads the native string, converts
        /// it and frees the native buffer. Once the handle is zero it returns the text captured by
        /// Dispose, or null if none was captured.
        /// </summary>
        public string Text
        {
            get
            {
                if (_pTextBox != IntPtr.Zero)
                {
                    IntPtr rawString = QTC.RichTextBox.melviren_qt_RichTextBox_getText(_pTextBox);
                    string text = CustomMarshalers.String.MarshalNativeToManaged(rawString) as string;
                    // The native buffer is released only after the managed string has been
                    // produced from it, so the returned text does not depend on native memory.
                    CustomMarshalers.String.CleanUpNativeData(rawString);
                    return text;
                }
                else
                {
                    return _textMirror;
                }
            }
            set
            {
                CheckDisposed();
                // The setter runs CheckDisposed, unlike the getter, so it has no fallback to
                // _textMirror.
                QTC.RichTextBox.melviren_qt_RichTextBox_setText(_pTextBox, value);
            }
        }

        public BorderStyle BorderStyle
        {
            get
            {
                CheckDisposed();
                // The border style travels to and from native code as the BorderStyle enum itself,
                // with no conversion on this side.
                return QTC.RichTextBox.melviren_qt_RichTextBox_getBorderStyle(_pTextBox);
            }

            set
            {
                CheckDisposed();
                QTC.RichTextBox.melviren_qt_RichTextBox_setBorderStyle(_pTextBox, value);
            }
        }

        public bool ReadOnly
        {
            get
            {
                CheckDisposed();
                // The native getters report their value through out parameters, so this getter and
                // the ones below declare a local, fill it and return it.
                bool toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getReadOnly(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                CheckDisposed();
                QTC.RichTextBox.melviren_qt_RichTextBox_setReadOnly(_pTextBox, value);
            }
        }

        public bool WordWrap
        {
            get
            {
                CheckDisposed();
                bool toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getWordWrap(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                QTC.RichTextBox.melviren_qt_RichTextBox_setWordWrap(_pTextBox, value);
            }
        }

        public int SelectionStart
        {
            get
            {
                CheckDisposed();
                int toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getSelectionStart(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                CheckDisposed();
                // No range check is made here; the offset goes to the native widget exactly as
                // given.
                QTC.RichTextBox.melviren_qt_RichTextBox_setSelectionStart(_pTextBox, value);
            }
        }

        public int SelectionLength
        {
            get
            {
                CheckDisposed();
                int toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getSelectionLength(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                QTC.RichTextBox.melviren_qt_RichTextBox_setSelectionLength(_pTextBox, value);
            }
        }

        public IFont SelectionFont
        {
            get
            {
                CheckDisposed();
                // A new Font wrapper is built on every read, so two reads return distinct objects
                // even when the font is unchanged.
                return new Font(QTC.RichTextBox.melviren_qt_RichTextBox_getSelectionQFont(_pTextBox), true);
            }

            set
            {
                CheckDisposed();
                // Only this toolkit's Font is accepted, because the native setter takes its
                // InternalObject. Null and any other IFont implementation both fail the as-cast
                // and raise ArgumentException.
                Font f = value as Font;
                if (f == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }
                QTC.RichTextBox.melviren_qt_RichTextBox_setSelectionFont(_pTextBox, f.InternalObject);
            }
        }

        public Melmedex.Utilities.Color SelectionColor
        {
            get
            {
                CheckDisposed();
                int red, green, blue, alpha;
                // The native call reports alpha first, while the Color constructor takes red,
                // green, blue, alpha. The byte casts assume each component lies in 0 to 255.
                QTC.RichTextBox.melviren_qt_RichTextBox_getSelectionColor(_pTextBox, out alpha, out red, out green, out blue);
                return new Melmedex.Utilities.Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
            }

            set
            {
                CheckDisposed();
                QTC.RichTextBox.melviren_qt_RichTextBox_setSelectionColor(_pTextBox, value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public Melmedex.UI.Toolkit.HorizontalAlignment SelectionAlignment
        {
            get
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.HorizontalAlignment toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getSelectionAlignment(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                QTC.RichTextBox.melviren_qt_RichTextBox_setSelectionAlignment(_pTextBox, value);
            }
        }

        public int TextLength
        {
            get
            {
                CheckDisposed();
                int toReturn;
                // The length is asked of the native widget directly instead of being taken from
                // Text, so no string is marshalled to answer it.
                QTC.RichTextBox.melviren_qt_RichTextBox_getTextLength(_pTextBox, out toReturn);
                return toReturn;
            }
        }

        public int HScrollBarValue
        {
            get
            {
                CheckDisposed();
                int toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getHScrollBarValue(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                CheckDisposed();
                // The value is sent unchanged; it is not compared with HScrollBarMinimumValue or
                // HScrollBarMaximumValue on the managed side.
                QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarValue(_pTextBox, value);
            }
        }

        public int HScrollBarMaximumValue
        {
            get
            {
                CheckDisposed();
                int toReturn;
                // The scroll range is read-only here and comes fresh from the native widget on
                // each read.
                QTC.RichTextBox.melviren_qt_RichTextBox_getHScrollBarMaximumValue(_pTextBox, out toReturn);
                return toReturn;
            }
        }

        public int HScrollBarMinimumValue
        {
            get
            {
                CheckDisposed();
                int toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getHScrollBarMinimumValue(_pTextBox, out toReturn);
                return toReturn;
            }
        }

        public int VScrollBarValue
        {
            get
            {
                CheckDisposed();
                int toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getVScrollBarValue(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                CheckDisposed();
                // As with the horizontal bar, the value is forwarded without a managed range
                // check.
                QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarValue(_pTextBox, value);
            }
        }

        public int VScrollBarMaximumValue
        {
            get
            {
                CheckDisposed();
                int toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getVScrollBarMaximumValue(_pTextBox, out toReturn);
                return toReturn;
            }
        }

        public int VScrollBarMinimumValue
        {
            get
            {
                CheckDisposed();
                int toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getVScrollBarMinimumValue(_pTextBox, out toReturn);
                return toReturn;
            }
        }

        /// <summary>
        /// The zoom factor is passed through as a float with no managed range check.
        /// </summary>
        public float ZoomFactor
        {
            get
            {
                CheckDisposed();
                float toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getZoomFactor(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                CheckDisposed();
                QTC.RichTextBox.melviren_qt_RichTextBox_setZoomFactor(_pTextBox, value);
            }
        }

        /// <summary>
        /// The getter maps the pair of native horizontal and vertical policies to one of seven
        /// RichTextBoxScrollBars values, and the setter writes the inverse pair. Every value the
        /// setter accepts therefore reads back unchanged.
        /// </summary>
        public RichTextBoxScrollBars ScrollBarPolicy
        {
            get
            {
                CheckDisposed();
                // The ScrollBarPolicyValue alias is used because, inside this class, the simple
                // name ScrollBarPolicy refers to this property rather than to the enum type.
                ScrollBarPolicyValue hPolicy, vPolicy;
                hPolicy = QTC.RichTextBox.melviren_qt_RichTextBox_getHScrollBarPolicy(_pTextBox);
                vPolicy = QTC.RichTextBox.melviren_qt_RichTextBox_getVScrollBarPolicy(_pTextBox);
                // In each direction, AsNeeded selects the plain value (Both, Horizontal,
                // Vertical), AlwaysOn selects the Forced variant and Off leaves that bar out. For
                // example, horizontal AlwaysOn with vertical Off yields ForcedHorizontal.
                if(hPolicy == ScrollBarPolicyValue.ScrollBarAsNeeded && vPolicy == ScrollBarPolicyValue.ScrollBarAsNeeded)
                {
                    return RichTextBoxScrollBars.Both;
                }
                else if (hPolicy == ScrollBarPolicyValue.ScrollBarAsNeeded && vPolicy == ScrollBarPolicyValue.ScrollBarOff)
                {
                    return RichTextBoxScrollBars.Horizontal;
                }
                else if (hPolicy == ScrollBarPolicyValue.ScrollBarOff && vPolicy == ScrollBarPolicyValue.ScrollBarAsNeeded)
                {
                    return RichTextBoxScrollBars.Vertical;
                }
                else if(hPolicy == ScrollBarPolicyValue.ScrollBarAlwaysOn && vPolicy == ScrollBarPolicyValue.ScrollBarOff)
                {
                    return RichTextBoxScrollBars.ForcedHorizontal;
                }
                else if(hPolicy == ScrollBarPolicyValue.ScrollBarAlwaysOn && vPolicy == ScrollBarPolicyValue.ScrollBarAlwaysOn)
                {
                    return RichTextBoxScrollBars.ForcedBoth;
                }
                else if (hPolicy == ScrollBarPolicyValue.ScrollBarOff && vPolicy == ScrollBarPolicyValue.ScrollBarAlwaysOn)
                {
                    return RichTextBoxScrollBars.ForcedVertical;
                }
                else if(hPolicy == ScrollBarPolicyValue.ScrollBarOff && vPolicy == ScrollBarPolicyValue.ScrollBarOff)
                {
                    return RichTextBoxScrollBars.Disabled;
                }

                // Reached by any pair the branches above do not list, for example horizontal
                // AlwaysOn with vertical AsNeeded; the setter below never writes such a pair.
                throw new InvalidOperationException("Invalid ScrollBarPolicy Combination");
            }

            set
            {
                // The horizontal policy is always written before the vertical one. A value outside
                // the seven cases, such as a cast integer, throws before either native call is
                // made.
                switch(value)
                {
                    case RichTextBoxScrollBars.Disabled:
                        QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarOff);
                        QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarOff);
                        break;

                    case RichTextBoxScrollBars.ForcedBoth:
                        QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAlwaysOn);
                        QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAlwaysOn);
                        break;

                    case RichTextBoxScrollBars.ForcedHorizontal:
                        QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAlwaysOn);
                        QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarOff);
                        break;

                    case RichTextBoxScrollBars.ForcedVertical:
                        QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarOff);
                        QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAlwaysOn);
                        break;

                    case RichTextBoxScrollBars.Horizontal:
                        QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAsNeeded);
                        QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarOff);
                        break;

                    case RichTextBoxScrollBars.Both:
                        QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAsNeeded);
                        QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAsNeeded);
                        break;

                    case RichTextBoxScrollBars.Vertical:
                        QTC.RichTextBox.melviren_qt_RichTextBox_setHScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarOff);
                        QTC.RichTextBox.melviren_qt_RichTextBox_setVScrollBarPolicy(_pTextBox, ScrollBarPolicyValue.ScrollBarAsNeeded);
                        break;

                    default:
                        throw new InvalidOperationException("Unknown RichTextBoxScrollBars Value");
                }
            }
        }

        public bool IsTabAnInputKey
        {
            get
            {
                CheckDisposed();
                bool toReturn;
                QTC.RichTextBox.melviren_qt_RichTextBox_getIsTabAnInputKey(_pTextBox, out toReturn);
                return toReturn;
            }

            set
            {
                CheckDisposed();
                QTC.RichTextBox.melviren_qt_RichTextBox_setIsTabAnInputKey(_pTextBox, value);
            }
        }

        public void SuspendLayout()
        {
            // Intentionally left empty
        }

        public void ResumeLayout()
        {
            // Intentionally left empty
        }

        /// <summary>
        /// BeginUpdate and EndUpdate forward straight to the native widget. This wrapper keeps no
        /// count of nested calls, so pairing them is up to the caller and the native side.
        /// </summary>
        public void BeginUpdate()
        {
            CheckDisposed();
            QTC.RichTextBox.melviren_qt_RichTextBox_BeginUpdate(_pTextBox);
        }

        public void EndUpdate()
        {
            CheckDisposed();
            QTC.RichTextBox.melviren_qt_RichTextBox_EndUpdate(_pTextBox);
        }

        public void AppendText(string text)
        {
            CheckDisposed();
            // The string is handed to native code as given; AppendText and InsertText differ only
            // in the native function they call.
            QTC.RichTextBox.melviren_qt_RichTextBox_appendText(_pTextBox, text);
        }

        public void InsertText(string text)
        {
            CheckDisposed();
            QTC.RichTextBox.melviren_qt_RichTextBox_insertText(_pTextBox, text);
        }

        /// <summary>
        /// Replaces any earlier callback object, and passing null stops all forwarding. The same
        /// object is exposed to the base class through ControlCallbackObj.
        /// </summary>
        public void SetCallbackObject(IRichTextBoxCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion

        #region Internal
        /// <summary>
        /// Runs CheckDisposed before returning the handle. InternalQtDisposableObject below returns
        /// it without that check, giving IntPtr.Zero after MarkDisposed.
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pTextBox;
            }
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pTextBox;
            }
        }

        /// <summary>
        /// Gives the base class the object stored by SetCallbackObject, seen through its
        /// IControlCallback side.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Invoked from native code through _textChangedEventDel. A fresh EventArgs is created for
        /// each notification, and nothing happens without a callback object.
        /// </summary>
        protected virtual void OnTextChanged()
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnTextChanged(new EventArgs());
            }
        }

        /// <summary>
        /// The ref parameter lets the callback change the target position: the native caller
        /// receives whatever args.NewValue holds when the callback returns. For example, with
        /// oldValue 10 and newValue 20, a callback that sets NewValue to 15 makes 15 go back.
        /// Without a callback, newValue is left as it came in.
        /// </summary>
        protected virtual void OnVerticalScroll(int oldValue, ref int newValue)
        {
            if (_callbackObj != null)
            {
                RichTextBoxScrollBarScrollEventArgs args = new RichTextBoxScrollBarScrollEventArgs(oldValue, newValue);
                _callbackObj.OnVScrollBarScroll(args);
                newValue = args.NewValue;
            }
        }

        /// <summary>
        /// Same write-back rule as OnVerticalScroll, routed to OnHScrollBarScroll.
        /// </summary>
        protected virtual void OnHorizontalScroll(int oldValue, ref int newValue)
        {
            if (_callbackObj != null)
            {
                RichTextBoxScrollBarScrollEventArgs args = new RichTextBoxScrollBarScrollEventArgs(oldValue, newValue);
                _callbackObj.OnHScrollBarScroll(args);
                newValue = args.NewValue;
            }
        }

        /// <summary>
        /// Value-change notifications only report: the arguments carry just the new value, and
        /// nothing is passed back to native code.
        /// </summary>
        protected virtual void OnVScrollBarValueChanged(int newValue)
        {
            if (_callbackObj != null)
            {
                ScrollBarValueChangedEventArgs args = new ScrollBarValueChangedEventArgs(newValue);
                _callbackObj.OnVScrollBarValueChanged(args);
            }
        }

        protected virtual void OnHScrollBarValueChanged(int newValue)
        {
            if (_callbackObj != null)
            {
                ScrollBarValueChangedEventArgs args = new ScrollBarValueChangedEventArgs(newValue);
                _callbackObj.OnHScrollBarValueChanged(args);
            }
        }
        #endregion

        /// <summary>
        /// Only clears the handle and does not delete the native object. From then on the Text
        /// getter returns _textMirror.
        /// </summary>
        protected override void MarkDisposed()
        {
            _pTextBox = IntPtr.Zero;
        }

        /// <summary>
        /// The order matters here: the text has to be copied out while the native widget still
        /// exists, before delete_melviren_qt_RichTextBox releases it.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            // This guard makes a repeated Dispose call a no-op.
            if (IsDisposed)
            {
                return;
            }

            // Only an explicit call touches managed state. It copies the text into _textMirror for
            // later Text reads and drops the callback object so no further notifications are
            // forwarded.
            if (explicitCall)
            {
                IntPtr rawString = QTC.RichTextBox.melviren_qt_RichTextBox_getText(_pTextBox);
                _textMirror = CustomMarshalers.String.MarshalNativeToManaged(rawString) as string;
                CustomMarshalers.String.CleanUpNativeData(rawString);
                _callbackObj = null;
            }

            // The native widget is deleted before base.Dispose runs, in both the explicit and the
            // non-explicit path.
            QTC.RichTextBox.delete_melviren_qt_RichTextBox(_pTextBox);
            base.Dispose(explicitCall);
        }
    }
}
